/*
 * Turns a node's output 1 on or off, homes it, moves it, and changes its speed, acceleration and
 * deceleration over the shared RS-485 bus. Each write reports whether the node answered
 * "{node}%\r". Read hands back the input states from the IS reply, reversed.
 */
using System;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;

namespace LANVAFEN.Service.ServerClient.LiquidPump
{
    /// <summary>
    /// 硫酸银瓶
    /// </summary>
    public class SilverSulfatePort : SerialPortImp, PortControlImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = Common.Logging.LogFactory.BuildLogger(typeof(SilverSulfatePort));
        public SilverSulfatePort(ReadConfigUtil config) : base(config)
        {
        }

        public object Read(PortArgs args)
        {
            //读取寄存器数值
            return JudgeStorage(args.NodeId);
        }

        public bool Write(PortArgs args)
        {
            switch (args.WriteWay)
            {
                case WriteWay.Disable:
                    // Disable and Enable differ only in the level letter: "{node}SO1L\r" versus
                    // "{node}SO1H\r".
                    return MotorStorage(args.NodeId, 1, "L");
                case WriteWay.Enable:
                    return MotorStorage(args.NodeId, 1, "H");
                // Type 3 gives the homing command "{node}SH3L\r", and it makes the wait watch the
                // third reversed input character.
                case WriteWay.BackToBase:
                    // This call blocks until the drive reports homing done, or MotorWaitTimeout ends.
                    return MotorGoBackDissolvePort(args.NodeId, 3);
                case WriteWay.Go:
                    // Returns once the node acknowledges; unlike BackToBase, it does not wait for
                    // the move to end.
                    return MotorMove(args.NodeId, args.Distance);
                case WriteWay.ChangeUserUnit:
                    // Distance carries the value sent as "{node}VE{value}\r"; ACC and DEC send AC
                    // and DE the same way.
                    return MotorSpeed(args.NodeId, args.Distance);
                case WriteWay.ChangeACC:
                    return MotorAcSpeed(args.NodeId, args.Distance);
                case WriteWay.ChangeDEC:
                    return MotorDeSpeed(args.NodeId, args.Distance);
                default:
                    throw new ArgumentNullException(ExtendUtil.GetEnumDesc<WriteWay>(args.WriteWay));
            }
        }
    }
}

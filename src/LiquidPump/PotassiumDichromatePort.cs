/*
 * Turns write requests into drive commands for one node: output 1 on or off, a relative move,
 * homing, and speed, acceleration and deceleration settings. Each write is confirmed by a
 * "{node}%\r" reply. Read returns the node's input states, last digit first.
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
    /// 重铬酸钾瓶
    /// </summary>
    public class PotassiumDichromatePort : SerialPortImp, PortControlImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = Common.Logging.LogFactory.BuildLogger(typeof(PotassiumDichromatePort));
        public PotassiumDichromatePort(ReadConfigUtil config) : base(config)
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
                    return MotorStorage(args.NodeId, 1, "L");
                case WriteWay.Enable:
                    return MotorStorage(args.NodeId, 1, "H");
                case WriteWay.Go:
                    // Distance is formatted with the invariant culture into
                    // "{node}FL{distance}\r"; the call returns on the acknowledgement and does not
                    // wait for the move to finish.
                    return MotorMove(args.NodeId, args.Distance);
                case WriteWay.BackToBase:
                    // Homes with "{node}SH3L\r", then waits until the third reversed input
                    // character is '0', for up to MotorWaitTimeout plus 500 ms.
                    return MotorGoBackDissolvePort(args.NodeId, 3);
                case WriteWay.ChangeUserUnit:
                    // The same Distance field carries the speed value here, and the acceleration
                    // and deceleration values below.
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

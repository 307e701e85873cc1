/*
 * Maps each write request for an FAS port to a drive command on the shared RS-485 bus, and each
 * read to the node's input states. Write picks the command from args.WriteWay, and Read returns
 * JudgeStorage's characters in reverse order, so index 0 is the last digit of the reply.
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
    /// FAS吹灰盘
    /// </summary>
    public class FASPort : SerialPortImp, PortControlImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = Common.Logging.LogFactory.BuildLogger(typeof(FASPort));
        public FASPort(ReadConfigUtil config) : base(config)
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
                    // Sets output 4 low (L) or high (H) with "{node}SO4L\r" or "{node}SO4H\r";
                    // success means the node answered "{node}%\r".
                    return MotorStorage(args.NodeId, 4, "L");
                case WriteWay.Enable:
                    return MotorStorage(args.NodeId, 4, "H");
                case WriteWay.Go:
                    return MotorMove(args.NodeId, args.Distance);
                case WriteWay.BackToBase:
                    // Sends "{node}SH5L\r", then polls until the fifth reversed input character
                    // reads '0' or MotorWaitTimeout passes, and then waits another 500 ms.
                    return MotorGoBackDissolvePort(args.NodeId, 5);
                case WriteWay.ChangeUserUnit:
                    return MotorSpeed(args.NodeId, args.Distance);
                case WriteWay.ChangeACC:
                    return MotorAcSpeed(args.NodeId, args.Distance);
                case WriteWay.ChangeDEC:
                    return MotorDeSpeed(args.NodeId, args.Distance);
                default:
                    // Any other WriteWay throws, with the enum's description as the parameter
                    // name.
                    throw new ArgumentNullException(ExtendUtil.GetEnumDesc<WriteWay>(args.WriteWay));
            }
        }
    }
}

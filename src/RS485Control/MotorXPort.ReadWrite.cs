/*
 * Drives the X-axis motor over RS-485 through helpers inherited from SerialPortImp. The
 * constructor takes the X speed from the configured speed list. Read returns either a
 * home-position flag or the raw status reply. Write maps each WriteWay to one motor command and
 * returns whether it succeeded.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO.Ports;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.ReadXML;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    public partial class MotorXPort : TempController.SerialPortImp, PortControlImp
    {
        double speedX = 0;
        public MotorXPort(ReadConfigUtil config) : base(config)
        {
            // Every entry is scanned, so if several are named MotorX the last one wins. With none,
            // speedX stays 0 and Move receives 0.
            config.GetSpeed.ForEach(item => {
                if (item.NodeName == "MotorX")
                    speedX = item.Speed;
            });
        }
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(MotorXPort));

        public object Read(PortArgs args)
        {
            // For "OriginalPosition" the result is a boxed bool. Any other ReadWay, including
            // null, returns JudgeStorage's char array unchanged.
            return args.ReadWay switch
            {
                "OriginalPosition" => ReadOriginalPosition(args.NodeId),
                _ => JudgeStorage(args.NodeId)
            };
        }

        /// <summary>
        /// True when character 6 of the status reply is '0'; a short or null reply gives false
        /// rather than throwing.
        /// </summary>
        private bool ReadOriginalPosition(byte nodeId)
        {
            char[] res = JudgeStorage(nodeId);

            if (res == null || res.Length < 7)
                return false;
            else
                return res[6].Equals('0');
        }
        public bool Write(PortArgs args)
        {
            // An unlisted WriteWay throws ArgumentNullException, using the enum description as its
            // parameter name, before anything is sent.
            return args.WriteWay switch
            {
                WriteWay.Move => xMove(args),
                WriteWay.MotorGoBack => xMotorGoBack(args),
                WriteWay.MotorStop => MotorStop(args.NodeId),
                WriteWay.MotorSpeed => MotorSpeed(args.NodeId, args.Distance),
                WriteWay.MotorAcSpeed => MotorAcSpeed(args.NodeId, args.Distance),
                WriteWay.MotorDeSpeed => MotorDeSpeed(args.NodeId, args.Distance),
                WriteWay.InReset => MotorStorage(args.NodeId, 3, "L"),//X回，原点
                WriteWay.Move1 => MotorStorage(args.NodeId, 3, "H"),//X往前，位置
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }

        private bool xMove(PortArgs args)
        {
            // This passes the fixed 60 and the configured speedX, whereas the Y and Z moves pass
            // 50 with their own speeds.
            return Move(args.NodeId, args.Distance, 60, speedX);
        }
        private bool xMotorGoBack(PortArgs args)
        {
            return MotorGoBack(args.NodeId, 7);
        }
    }
}

/*
 * Y-axis counterpart of MotorXPort, with the same Read and Write shape. It differs in using the
 * MotorY speed, status character 7 for the home check, MotorStorage index 1 for reset and Move1,
 * and 8 for MotorGoBack. Every command and status read goes through helpers inherited from
 * SerialPortImp.
 */
using System;
using System.IO.Ports;
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.ReadXML;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    public partial class MotorYPort : TempController.SerialPortImp, PortControlImp
    {
        double speedY = 0;
        public MotorYPort(ReadConfigUtil config) : base(config) {
            // The last entry named MotorY wins; without one, speedY stays 0.
            config.GetSpeed.ForEach(item => {
                if (item.NodeName == "MotorY")
                    speedY = item.Speed;
            });
        }
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(MotorYPort));

        public object Read(PortArgs args)
        {
            // "OriginalPosition" yields a boxed bool. Every other ReadWay, null included, yields
            // the raw reply array.
            return args.ReadWay switch
            {
                "OriginalPosition" => ReadOriginalPosition(args.NodeId),
                _ => JudgeStorage(args.NodeId)
            };
        }

        /// <summary>
        /// True when character 7 of the status reply is '0', where X reads character 6; null or
        /// short gives false.
        /// </summary>
        private bool ReadOriginalPosition(byte nodeId)
        {
            char[] res = JudgeStorage(nodeId);
           
            // The length check guards res[7]. A 7-character reply such as "0000000" returns false
            // instead of throwing an index exception.
            if (res == null || res.Length < 8)
                return false;
            else
                return res[7].Equals('0');
        }

        public bool Write(PortArgs args)
        {
            // An unknown WriteWay throws ArgumentNullException before any command reaches the
            // port.
            return args.WriteWay switch
            {
                WriteWay.Move => yMove(args),
                WriteWay.MotorGoBack => yMotorGoBack(args),
                WriteWay.MotorStop => MotorStop(args.NodeId),
                WriteWay.MotorSpeed => MotorSpeed(args.NodeId, args.Distance),
                WriteWay.MotorAcSpeed => MotorAcSpeed(args.NodeId, args.Distance),
                WriteWay.MotorDeSpeed => MotorDeSpeed(args.NodeId, args.Distance),
                WriteWay.InReset => MotorStorage(args.NodeId, 1, "L"),//Y回，原点
                WriteWay.Move1 => MotorStorage(args.NodeId, 1, "H"),//Y往前，位置
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }
        private bool yMove(PortArgs args)
        {
            // This passes 50 where X passes 60, together with the configured Y speed.
            return Move(args.NodeId, args.Distance, 50, speedY);
        }
        private bool yMotorGoBack(PortArgs args)
        {

            return MotorGoBack(args.NodeId, 8);
        }
    }
}

/*
 * Controls a motor axis on one node. It reads origin and switch state from the status characters
 * that JudgeStorage returns, and writes homing, relative moves, stop, speed, acceleration,
 * deceleration and two stir commands. Moves use the speed configured for the "MotorD" node.
 */
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;
using System;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// D轴
    /// </summary>
    public partial class TimerPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(TimerPort));
        /// <summary>
        /// Move speed from config; it stays 0 when no "MotorD" entry exists.
        /// </summary>
        private double speedD = 0.0;

        public TimerPort(ReadConfigUtil config) : base(config)
        {
            config.GetSpeed.ForEach(item =>
            {
                // Each matching entry overwrites the one before, so the final "MotorD" entry wins.
                if (item.NodeName == "MotorD") speedD = item.Speed;
            });
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            // Any ReadWay other than "OriginalPosition" and "Judge" returns the raw status
            // characters.
            return args.ReadWay switch
            {
                "OriginalPosition" => GetOriginalPosition(args),//读原点位置
                "Judge" => JudgeStorage(args.NodeId)?[7].Equals('0'),
                _ => JudgeStorage(args.NodeId),
            };
        }

        /// <summary>
        /// 归零
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic GetOriginalPosition(PortArgs args)
        {
            // Character 3 counts from zero, so a status whose fourth character is '0' gives true
            // and '1' gives false.
            char[] res = JudgeStorage(args.NodeId);
            // A missing or short status returns false.
            if (res == null || res.Length < 4) return false;
            return res[3].Equals('0');
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            // OutPosition homes with mode 3, Move uses speedD, and ImmobSerumStirOpen sends "L"
            // while ImmobSerumStirClose sends "H" through zMotorStorage. Any other WriteWay throws
            // ArgumentNullException with the enum description.
            return args.WriteWay switch
            {
                WriteWay.OutPosition => MotorGoBack(args.NodeId, 3), //返回原点
                WriteWay.Move => Move(args.NodeId, args.Distance, speedD),//往前
                WriteWay.Stop => MotorStop(args.NodeId),//停止
                WriteWay.Speed => MotorSpeed(args.NodeId, args.Distance),//设置速度  
                WriteWay.Acceleration => MotorAcSpeed(args.NodeId, args.Distance),//设置加速度
                WriteWay.Deceleration => MotorDeSpeed(args.NodeId, args.Distance),//设置减速度
                WriteWay.ImmobSerumStirOpen => zMotorStorage(args, "L"),
                WriteWay.ImmobSerumStirClose => zMotorStorage(args, "H"),
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }
    }
}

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
    /// T轴
    /// </summary>
    public class MotorTPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(MotorTPort));
        private double speedT = 0.0;

        public MotorTPort(ReadConfigUtil config) : base(config)
        {
            // When several speed entries are named "MotorT", the last one wins. When there is
            // none, the speed stays 0.0.
            config.GetSpeed.ForEach(item =>
            {
                if (item.NodeName == "MotorT") speedT = item.Speed;
            });
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            // Any ReadWay other than "OriginalPosition" returns the raw status characters.
            return args.ReadWay switch
            {
                "OriginalPosition" => GetOriginalPosition(args),//读原点位置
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
            char[] res = JudgeStorage(args.NodeId);
            // A missing or short status returns false, so callers cannot tell a read failure apart
            // from "not at origin".
            if (res == null || res.Length < 3) return false;
            return res[2].Equals('0');
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            return args.WriteWay switch
            {
                WriteWay.Move => Move(args.NodeId, args.Distance, 1000, speedT),//往前
                WriteWay.Move1 => MotorGoBack(args.NodeId, 3),//X出
                WriteWay.Stop => MotorStop(args.NodeId),//停止
                WriteWay.Speed => MotorSpeed(args.NodeId, args.Distance),//设置速度  
                WriteWay.Acceleration => MotorAcSpeed(args.NodeId, args.Distance),//设置加速度
                WriteWay.Deceleration => MotorDeSpeed(args.NodeId, args.Distance),//设置减速度
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }
    }
}

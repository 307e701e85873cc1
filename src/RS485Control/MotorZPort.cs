using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using System;
using LANVAFEN.Service.ServerClient.TempController;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// Z轴
    /// </summary>
    public class MotorZPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(MotorZPort));
        private double speedMoveToBottom = 0.0;

        public MotorZPort(ReadConfigUtil config) : base(config)
        {
            // MoveToBottom uses its own configured speed, kept separate from the normal Z speed.
            speedMoveToBottom = config.SpeedMoveToBottom;
            config.GetSpeed.ForEach(item =>
            {
                // Overwrites the base-class speedZ with the last "MotorZ" entry. When there is no
                // such entry, the base value stays.
                if (item.NodeName == "MotorZ") speedZ = item.Speed;
            });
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
                WriteWay.Move => Move(args.NodeId, args.Distance, 1000, speedZ),//基础往前
                WriteWay.MoveToBottom => Move(args.NodeId, args.Distance, 1000,speedMoveToBottom),//2000
                WriteWay.InReset => MotorStorage(args.NodeId, 2, "L"),//Z回，原点
                WriteWay.Move1 => MotorStorage(args.NodeId, 2, "H"),//Z往前，位置
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            // Reading is not supported for this axis.
            throw new NotImplementedException();
        }
    }
}

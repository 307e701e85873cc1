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
    /// X轴
    /// </summary>
    public class MotorXPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(MotorXPort));
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="config"></param>
        public MotorXPort(ReadConfigUtil config) : base(config) { }

        /// <summary>
        /// 写操作
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            // Move relies on speedX from the base class, because this constructor reads no speed
            // of its own.
            bool res = args.WriteWay switch
            {
                WriteWay.Move => Move(args.NodeId, args.Distance, 1000, speedX),//基础往前
                WriteWay.InReset => MotorStorage(args.NodeId, 3, "L"),//X回，原点
                WriteWay.Move1 => MotorStorage(args.NodeId, 3, "H"),//X往前，位置
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            return res;
        }

        /// <summary>
        /// 读操作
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

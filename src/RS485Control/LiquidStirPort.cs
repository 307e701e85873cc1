/*
 * Switches a liquid stirrer by writing "L" or "H" to index 2 of its node through MotorStorage.
 * Unlike DissolveFanPort and DripNozzlePort it does not pause after writing, and reading throws
 * NotImplementedException.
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
    /// Y轴
    /// </summary>
    public class LiquidStirPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(LiquidStirPort));
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="config"></param>
        public LiquidStirPort(ReadConfigUtil config) : base(config) { }

        /// <summary>
        /// 读操作
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            // InReset maps to "L" and Stop to "H"; any other WriteWay throws ArgumentNullException
            // with no parameter name.
            var op = args.WriteWay switch
            {
                WriteWay.InReset => "L",//X回，原点
                WriteWay.Stop => "H",//X往前，位置
                _ => throw new ArgumentNullException(),
            };
            // The result of MotorStorage is returned directly, with no wait afterwards.
            return MotorStorage(args.NodeId, 2, op);
        }
    }
}

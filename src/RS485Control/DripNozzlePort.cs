/*
 * Moves a drip nozzle between two positions by writing "L" or "H" to index 3 of its node through
 * MotorStorage, then waiting 500 ms. Reading throws NotImplementedException.
 */
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;
using System;
using System.Threading;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    public class DripNozzlePort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(DripNozzlePort));

        public DripNozzlePort(ReadConfigUtil config) : base(config)
        {
        }

        /// <summary>
        /// 读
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
            // OutPosition maps to "L" and InPosition to "H"; any other WriteWay throws before
            // anything is sent.
            var op = args.WriteWay switch
            {
                WriteWay.OutPosition => "L",
                WriteWay.InPosition => "H",
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            bool res = MotorStorage(args.NodeId, 3, op);
            // The pause runs after every send, so callers get the result only 500 ms later,
            // whether or not it succeeded.
            Thread.Sleep(500);
            return res;
        }
    }
}

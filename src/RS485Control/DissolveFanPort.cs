/*
 * Turns a fan on one node on or off by writing "L" or "H" to index 3 through MotorStorage, pausing
 * 500 ms after each write. Reading is not supported.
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
    /// <summary>
    /// D轴
    /// </summary>
    public class DissolveFanPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(DissolveFanPort));

        public DissolveFanPort(ReadConfigUtil config) : base(config)
        {
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            // Any read attempt throws NotImplementedException.
            throw new NotImplementedException();
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            // InReset writes "L" and Stop writes "H"; every other WriteWay throws
            // ArgumentNullException carrying the enum's description.
            bool res = args.WriteWay switch
            {
                WriteWay.InReset => MotorStorage(args.NodeId, 3, "L"),//X进，归位――取针
                WriteWay.Stop => MotorStorage(args.NodeId, 3, "H"),//X出，返程――用试管取针
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            // The pause follows every accepted write, whether MotorStorage returned true or false.
            Thread.Sleep(500);
            return res;
        }
    }
}

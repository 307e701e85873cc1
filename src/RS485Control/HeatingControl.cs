/*
 * Reads and sets a temperature controller through the DeltaDtc base. Read returns the process
 * value and the setpoint, and Write sends the PID terms and then a new setpoint.
 */
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.Model.Dao;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;
using System.Collections.Generic;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// 加热控制
    /// </summary>
    public class HeatingControl : DeltaDtc, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(HeatingControl));

        public HeatingControl(ReadConfigUtil config) : base(config)
        {
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            // Both values start at 0 and are filled in by ReadPVnSV through ref.
            double pv = 0; double sv = 0;
            ReadPVnSV(ref pv, ref sv);
            // The result is keyed "pv" and "sv"; the args passed in are not used.
            Dictionary<string, double> values = new(){ { "pv", pv }, { "sv", sv }};
            return values;
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            PID pid = args.Reserve as PID;
            // args.Reserve must hold a PID. The setpoint, taken from args.Distance, is written
            // only if WritePid returned true, because && short-circuits.
            return WritePid(pid.Ratio, pid.Integral, pid.Differential, pid.DifferentialDeafult) && WriteSV(args.Distance);
        }
    }
}

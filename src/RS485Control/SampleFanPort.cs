/*
 * Switches the sample fan by passing 4 to MotorStorage. Write sends "L" for StirFanOpen and "H"
 * for StirFanClose, then pauses half a second before returning the command's result.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO.Ports;
using System.Threading;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.Common.ReadXML;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    public class SampleFanPort : TempController.SerialPortImp, PortControlImp
    {
        public SampleFanPort(ReadConfigUtil config) : base(config)
        {
        }
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(SampleFanPort));


        public object Read(PortArgs args)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// 执行写口
        /// </summary>
        /// <param name="args">
        /// StirFanOpen:风扇开启
        /// StirFanClose:风扇关闭
        /// </param>
        public bool Write(PortArgs args)
        {
            // An unknown WriteWay throws here, before any command or pause.
            bool flag = args.WriteWay switch
            {
                WriteWay.StirFanOpen => MotorStorage(args.NodeId, 4, "L"),
                WriteWay.StirFanClose => MotorStorage(args.NodeId,4 , "H"),
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            // The 500 ms pause runs whether or not MotorStorage succeeded, so every successful
            // dispatch blocks the caller at least that long.
            Thread.Sleep(500);
            return flag;
        }
    }
}

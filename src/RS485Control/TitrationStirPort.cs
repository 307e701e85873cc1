/*
 * Turns the titration stirrer on or off by passing 2 and either "L" (open) or "H" (close) to
 * MotorStorage for the given node. It returns that call's result, with no pause afterward, unlike
 * the sample fan.
 */
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using System;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    public class TitrationStirPort : TempController.SerialPortImp, PortControlImp
    {
        public TitrationStirPort(ReadConfigUtil config) : base(config)
        {
        }

        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(TitrationStirPort));

        public object Read(PortArgs args)
        {
            throw new NotImplementedException();
        }

        public bool Write(PortArgs args)
        {
            // Any other WriteWay throws before a command is sent.
            var status = args.WriteWay switch
            {
                WriteWay.TitrationStirOpen => "L",
                WriteWay.TitrationStirClose => "H",
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            return MotorStorage(args.NodeId, 2, status);
        }
    }
}

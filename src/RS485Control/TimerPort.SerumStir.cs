using Microsoft.Extensions.Logging;
using System;
using System.IO.Ports;
using System.Threading;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.Common.ReadXML;
using RJCP.IO.Ports;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// Switches the immobilised serum stirrer only once node 4 reports done.
    /// </summary>
    public partial class TimerPort : TempController.SerialPortImp, PortControlImp
    {
        /// <summary>
        /// Polls node 4 every 300 ms until it answers "0009\r" or "0209\r"; an empty reply, or
        /// none of those within MotorWaitTimeout, returns false.
        /// </summary>
        private bool zMotorStorage(PortArgs args, string op)
        {
            if (!WaitXYZMoveDone(4, DateTime.Now.AddMilliseconds(MotorWaitTimeout)))
                return false;
            // Output 4 is switched only after the wait ends.
            return MotorStorage(args.NodeId, 4, op);
        }
    }
}

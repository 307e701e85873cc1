/*
 * Builds the Z-axis controller of this partial class, copying the bottom-move speed and the
 * "MotorZ" speed from config into fields that its motion methods use.
 */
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
    public partial class MotorZPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(MotorZPort));
        /// <summary>
        /// Stays 0 until the constructor copies config.SpeedMoveToBottom into it.
        /// </summary>
        private double speedMoveToBottom = 0.0;

        public MotorZPort(ReadConfigUtil config) : base(config)
        {
            speedMoveToBottom = config.SpeedMoveToBottom;
            config.GetSpeed.ForEach(item =>
            {
                // Takes the Speed of the last "MotorZ" entry; with no match speedZ stays 0.
                if (item.NodeName == "MotorZ") speedZ = item.Speed;
            });
        }
    }
}

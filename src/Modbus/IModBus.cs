/*
 * Opens a Modbus RTU serial link whenever a subclass is constructed. The constructor copies the
 * baud rate and node ID table from the configuration, then tries the first serial port the system
 * reports, and returns quietly if there is none. The config and node ID fields are static, so each
 * new instance replaces the values that every instance sees.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Common;
using System.Collections.Generic;

namespace LANVAFEN.Service.ServerClient.Modbus
{
    public abstract class IModBus
    {
        private static ReadConfigUtil _dataConfig;
        protected ModbusRTU _modbus;
        private static Dictionary<string, byte> _nodeIDs;
        private readonly Dictionary<string, IModBus> modbuss = new Dictionary<string, IModBus>();
        private int _baudrate;
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(IModBus));

        public IModBus(ReadConfigUtil dataConfig)
        {
            _dataConfig = dataConfig;
            _modbus = new ModbusRTU();
            _baudrate = _dataConfig.Baudrate;
            _nodeIDs = _dataConfig.ModBusNodeIDs;
            InitModbusConnection();
        }

        private void InitModbusConnection()
        {
            string[] portNames = RJCP.IO.Ports.SerialPortStream.GetPortNames();
            string portName = portNames.FirstOrDefault();
            if (portName == null) return;

            // "COM3" yields 3. A name that isn't "COM" plus a byte-sized number, such as "COM300",
            // skips opening entirely.
            if (!byte.TryParse(portName.Replace("COM", string.Empty), out byte port_num)) return;

            // A failed open is only logged, so construction still completes.
            bool open = _modbus.Open(port_num, _baudrate, true);
            if (!open)
                logger.LogError("Fail to Open COM{0}", port_num);
        }
    }
}

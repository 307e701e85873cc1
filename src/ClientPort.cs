/*
 * Opens the shared RS485 port, either on the port name from config or, when auto-detect is on, on
 * the first serial port whose device answers a probe command. OpenClient always calls
 * Rs485Client.InitPort first, because Open and SendData use the static port that it creates.
 */
using Microsoft.Extensions.Logging;
using RJCP.IO.Ports;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.RS485;
using System;
using System.Linq;

namespace LANVAFEN.Service.ServerClient
{
    /// <summary>
    /// 串口连接
    /// </summary>
    public sealed class ClientPort
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(ClientPort));
        private readonly string _port;
        private readonly bool _isAuto;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="config"></param>
        public ClientPort(ReadConfigUtil config)
        {
            _port = config.Port;
            _isAuto = config.IsAutoGetPort;
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        /// <returns></returns>
        public (string name, bool isOpen) OpenClient()
        {
            // If the static port is already open, the configured name and auto flag are ignored
            // and the current port is reported.
            Rs485Client.InitPort();
            if (Rs485Client.IsValid)
            {
                return (Rs485Client.Sport.PortName, Rs485Client.IsValid);
            }
            if (_isAuto)
            {
                var motorport = FindMoonsMotor('1');
                // ("NULL", false) means that no port answered the probe.
                if (string.IsNullOrWhiteSpace(motorport)) { return ("NULL", false); }
                // The probe closes every port it tests, including the one it picked, so that port
                // is opened again here.
                Rs485Client.Open(motorport);
            }
            else
            {
                Rs485Client.Open(_port);
            }
            return (Rs485Client.Sport.PortName, Rs485Client.IsValid);
        }

        private string FindMoonsMotor(char addr = '1')
        {
            string portres = string.Empty;
            string[] serialPortsList = SerialPortStream.GetPortNames();
            foreach (var item in serialPortsList)
            {
                // Rs485Client.Open closes whatever port was open before switching names, and a
                // port that fails to open is skipped.
                Rs485Client.Open(item);
                if (!Rs485Client.IsValid)
                {
                    continue;
                }
                string cmdStr = $"{addr}SC\r";
                string res = Rs485Client.SendData(cmdStr, '\r');
                Rs485Client.Close();
                // A port counts as the device only if the reply to "1SC\r" contains "SC=". An
                // empty reply, which also stands for a timeout or an error, moves on to the next
                // port.
                if (string.IsNullOrEmpty(res) || !res.Contains("SC="))
                {
                    continue;
                }
                portres = item;
                break;
            }
            return portres;
        }
    }
}

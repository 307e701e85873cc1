// Stand-in for ModbusRTU, the drive maker's native Modbus RTU library, which can't be had here.
// Only Open, the one member this project calls, is here: it opens the serial port through
// System.IO.Ports.
using System.IO.Ports;

namespace LANVAFEN.Service.ServerClient.Modbus
{
    /// <summary>
    /// Modbus RTU link on one serial port.
    /// </summary>
    public class ModbusRTU
    {
        private SerialPort _port;

        /// <summary>
        /// Opens serial port "COM" + port at the baud rate and answers whether it is open. The
        /// third argument of the native call is taken and not used.
        /// </summary>
        public bool Open(byte port, int baudrate, bool open)
        {
            try
            {
                _port?.Close();
                _port = new SerialPort("COM" + port, baudrate);
                _port.Open();
            }
            catch (System.Exception)
            {
                return false;
            }
            return _port.IsOpen;
        }
    }
}

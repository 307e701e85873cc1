// Stand-in for RJCP.SerialPortStream, which the NuGet registry here does not serve: only the
// members this project calls, each handed on to System.IO.Ports.SerialPort.
namespace RJCP.IO.Ports
{
    /// <summary>
    /// Stop bits, with the values of System.IO.Ports.StopBits.
    /// </summary>
    public enum StopBits
    {
        One = 1
    }

    /// <summary>
    /// Parity, with the values of System.IO.Ports.Parity.
    /// </summary>
    public enum Parity
    {
        None = 0
    }

    /// <summary>
    /// A serial port, handed on to System.IO.Ports.SerialPort.
    /// </summary>
    public class SerialPortStream
    {
        private readonly System.IO.Ports.SerialPort _port = new System.IO.Ports.SerialPort();

        public int BaudRate { get => _port.BaudRate; set => _port.BaudRate = value; }

        public int DataBits { get => _port.DataBits; set => _port.DataBits = value; }

        public StopBits StopBits
        {
            get => (StopBits)_port.StopBits;
            set => _port.StopBits = (System.IO.Ports.StopBits)value;
        }

        public Parity Parity
        {
            get => (Parity)_port.Parity;
            set => _port.Parity = (System.IO.Ports.Parity)value;
        }

        public string PortName { get => _port.PortName; set => _port.PortName = value; }

        public bool IsOpen => _port.IsOpen;

        public int BytesToRead => _port.BytesToRead;

        public static string[] GetPortNames() => System.IO.Ports.SerialPort.GetPortNames();

        public void Open() => _port.Open();

        public void Close() => _port.Close();

        public void DiscardInBuffer() => _port.DiscardInBuffer();

        public void DiscardOutBuffer() => _port.DiscardOutBuffer();

        public void Write(string text) => _port.Write(text);

        public string ReadExisting() => _port.ReadExisting();
    }
}

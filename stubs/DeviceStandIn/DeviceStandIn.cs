// Device stand-in, not rebuilt hardware: it plays every device on the analyser's RS-485 bus, the
// stepper drives that take text commands and the temperature controller that takes Modbus ASCII,
// so that the library can be run and tested where no device is attached. socat makes a
// pseudo-terminal pair: the library opens one end as its port, the stand-in the other.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading;

namespace StandIn
{
    /// <summary>
    /// What the stand-in keeps for one drive node.
    /// </summary>
    public class Drive
    {
        public double Position;
        /// <summary>Outputs 1 to 4 at index 0 to 3: 'H', 'L', or '\0' while never set.</summary>
        public readonly char[] Outputs = new char[4];
        /// <summary>Inputs 1 to 8 at index 0 to 7.</summary>
        public readonly char[] Inputs = "11111111".ToCharArray();
        public string VE, AC, DE;
        /// <summary>A jammed axis: it takes commands, but never reaches a sensor or reports done.</summary>
        public bool Stalled;
    }

    /// <summary>
    /// Serves the drives' command set and the controller's Modbus ASCII on one pseudo-terminal.
    /// </summary>
    public sealed class DeviceStandIn : IDisposable
    {
        private readonly object _sync = new object();
        private readonly Dictionary<int, Drive> _drives = new Dictionary<int, Drive>();
        private readonly Dictionary<int, ushort> _registers = new Dictionary<int, ushort> { [0x1000] = 250 };
        private readonly List<string> _requests = new List<string>();
        private readonly string _link;
        private readonly string _deviceLink;
        private readonly Process _socat;
        private readonly SerialPort _port;
        private readonly Thread _thread;
        private volatile bool _stopping;

        /// <summary>
        /// Starts socat with a link at <paramref name="link"/> for the library, and serves the
        /// other end.
        /// </summary>
        public DeviceStandIn(string link)
        {
            _link = link;
            _deviceLink = link + "-device";
            File.Delete(_link);
            File.Delete(_deviceLink);
            _socat = Process.Start(new ProcessStartInfo("socat",
                $"pty,raw,echo=0,link={_link} pty,raw,echo=0,link={_deviceLink}") { UseShellExecute = false });
            for (int i = 0; i < 100 && !(File.Exists(_link) && File.Exists(_deviceLink)); i++) Thread.Sleep(50);
            if (!File.Exists(_deviceLink)) { Dispose(); throw new IOException($"socat made no link at {_link}"); }
            _port = new SerialPort(_deviceLink, 9600, Parity.None, 8, StopBits.One) { ReadTimeout = 200 };
            _port.Open();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>
        /// The drive at a node, made as at power-on when nothing has reached it yet.
        /// </summary>
        public Drive Node(int node)
        {
            lock (_sync)
            {
                if (!_drives.TryGetValue(node, out var drive)) _drives[node] = drive = new Drive();
                return drive;
            }
        }

        /// <summary>
        /// The controller's 16-bit register at an address.
        /// </summary>
        public ushort Register(int address)
        {
            lock (_sync) return _registers.GetValueOrDefault(address);
        }

        /// <summary>
        /// Every request received so far, without its line ending.
        /// </summary>
        public IReadOnlyList<string> Requests
        {
            get { lock (_sync) return _requests.ToList(); }
        }

        private void Serve()
        {
            var frame = new StringBuilder();
            while (!_stopping)
            {
                int b;
                try { b = _port.ReadByte(); }
                catch (TimeoutException) { continue; }
                catch (Exception) when (_stopping) { break; }
                frame.Append((char)b);
                string text = frame.ToString();
                bool modbus = text[0] == ':';
                if (modbus ? !text.EndsWith("\r\n") : b != '\r') continue;
                frame.Clear();
                string request = text.TrimEnd('\r', '\n'), answer;
                lock (_sync)
                {
                    _requests.Add(request);
                    answer = modbus ? Modbus(request) : Command(request);
                }
                Console.WriteLine($"{request} -> {answer?.TrimEnd('\r', '\n') ?? "(no answer)"}");
                if (answer != null) _port.Write(answer);
            }
        }

        /// <summary>
        /// A drive command "{node}{cmd}{param}": the answer, "{node}?" for one it does not know.
        /// </summary>
        private string Command(string request)
        {
            int digits = request.TakeWhile(char.IsDigit).Count();
            string node = request.Substring(0, digits);
            string cmd = request.Substring(digits, Math.Min(2, request.Length - digits));
            string param = request.Substring(digits + cmd.Length);
            if (digits == 0) return "?\r";
            Drive drive = Node(int.Parse(node));
            bool number = double.TryParse(param, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
            bool ok = true;
            switch (cmd)
            {
                case "FL" when number:
                    drive.Position += value;
                    if (value != 0) Array.Fill(drive.Inputs, '1');
                    break;
                case "FS" or "SH" when param.Length == 2 && param[0] >= '1' && param[0] <= '8' && param[1] == 'L':
                    if (drive.Stalled) break;
                    drive.Position = 0;
                    drive.Inputs[param[0] - '1'] = '0';
                    break;
                case "SO" when param.Length == 2 && param[0] >= '1' && param[0] <= '4' && (param[1] == 'H' || param[1] == 'L'):
                    drive.Outputs[param[0] - '1'] = param[1];
                    break;
                case "ST" when param.Length == 0:
                    break;
                case "VE" when number: drive.VE = param; break;
                case "AC" when number: drive.AC = param; break;
                case "DE" when number: drive.DE = param; break;
                case "IS" when param.Length == 0:
                    return $"{node}IS={new string(drive.Inputs.Reverse().ToArray())}\r";
                case "SC" when param.Length == 0:
                    return $"{node}SC={(drive.Stalled ? "0001" : "0009")}\r";
                default:
                    ok = false;
                    break;
            }
            return node + (ok ? "%" : "?") + "\r";
        }

        /// <summary>
        /// A Modbus ASCII frame ":{addr}{fn}{data}{LRC}": the answer, or null for a frame with a
        /// wrong LRC or a function other than 03 and 06.
        /// </summary>
        private string Modbus(string request)
        {
            byte[] bytes;
            try { bytes = Convert.FromHexString(request.Substring(1)); }
            catch (FormatException) { return null; }
            if (bytes.Length != 7 || (byte)bytes.Sum(b => b) != 0) return null;
            int address = bytes[2] << 8 | bytes[3], value = bytes[4] << 8 | bytes[5];
            switch (bytes[1])
            {
                case 0x03:
                    var reply = new List<byte> { bytes[0], 0x03, (byte)(value * 2) };
                    for (int i = 0; i < value; i++)
                    {
                        ushort register = _registers.GetValueOrDefault(address + i);
                        reply.Add((byte)(register >> 8));
                        reply.Add((byte)register);
                    }
                    reply.Add((byte)-reply.Sum(b => b));
                    return ":" + Convert.ToHexString(reply.ToArray()) + "\r\n";
                case 0x06:
                    _registers[address] = (ushort)value;
                    return request + "\r\n";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Stops serving and ends socat.
        /// </summary>
        public void Dispose()
        {
            if (_stopping) return;
            _stopping = true;
            _thread?.Join();
            _port?.Close();
            if (!_socat.HasExited) _socat.Kill();
            _socat.WaitForExit();
            File.Delete(_link);
            File.Delete(_deviceLink);
        }
    }
}

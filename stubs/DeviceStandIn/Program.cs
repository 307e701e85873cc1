// Device stand-in, not rebuilt hardware: serves the RS-485 bus on a socat link until stopped.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string link = args.Length > 0 ? args[0] : "/tmp/ttyRS485";
            using var standIn = new DeviceStandIn(link);
            var stop = new ManualResetEventSlim();
            void Stop(PosixSignalContext context) { context.Cancel = true; stop.Set(); }
            using var interrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, Stop);
            using var terminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, Stop);
            Console.WriteLine($"Device stand-in serving {link}; stop it with Ctrl+C.");
            stop.Wait();
        }
    }
}

using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.Model.Dao;
using LANVAFEN.Service.ServerClient.RS485Control;
using LANVAFEN.Service.ServerClient.TempController;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class HeaterTests
    {
        private readonly BusFixture _bus;

        public HeaterTests(BusFixture bus) => _bus = bus;

        private static PID Pid => new PID { Ratio = 10, Integral = 20, Differential = 5, DifferentialDeafult = 0.5 };

        [Fact]
        public void Heat_writes_pid_and_set_value_and_a_new_client_reads_them_at_once()
        {
            Assert.True(_bus.Client().Write("Heat", WriteWay.Disable, 85, Pid));
            // The ratio, the 0.5 default and the set value are scaled by ten (10→100, 0.5→5,
            // 85→850), while the integral and differential are stored as given.
            Assert.Equal(new ushort[] { 100, 20, 5, 5, 850 },
                new[] { 0x1009, 0x100A, 0x100B, 0x100C, 0x1001 }.Select(_bus.StandIn.Register));

            var values = (Dictionary<string, double>)_bus.Client().Read("Heat");
            Assert.Equal((25d, 85d), (values["pv"], values["sv"]));
        }

        [Fact]
        public void Heat_sends_a_negative_set_value_in_twos_complement()
        {
            Assert.True(_bus.Client().Write("Heat", WriteWay.Disable, -5, Pid));
            // -5 is scaled to -50 and stored as 65536 − 50 = 65486, which is 0xFFCE.
            Assert.Equal(0xFFCE, _bus.StandIn.Register(0x1001));
        }

        [Fact]
        public void Heater_output_reads_back_as_it_was_written()
        {
            var heater = new HeatingControl(_bus.Config());
            // The return value is unused; the call is made only for its effect on the shared
            // fixture before the heater writes.
            _bus.Client();

            Assert.True(heater.WriteOutput(42.5));
            Assert.Equal(42.5, heater.ReadOutput());
        }

        [Fact]
        public void LRC_is_the_twos_complement_of_the_byte_sum()
        {
            // The bytes 01+03+10+00+00+01 sum to 0x15, and 0x100 − 0x15 = 0xEB.
            Assert.Equal("EB", DeltaDtc.LRC("010310000001"));
        }
    }
}

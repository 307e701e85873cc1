using LANVAFEN.Service.Model.Control;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class ReagentTests
    {
        private readonly BusFixture _bus;

        public ReagentTests(BusFixture bus) => _bus = bus;

        [Theory]
        [InlineData("FAS", 6, 4, 5)]
        [InlineData("SilverSulfate", 7, 1, 3)]
        [InlineData("PotassiumDichromate_Low", 8, 1, 3)]
        [InlineData("PotassiumDichromate_High", 9, 1, 3)]
        public void Pump_is_enabled_runs_homes_and_takes_its_rates(string pump, int node, int enableOutput, int homeInput)
        {
            var client = _bus.Client();
            // Outputs and inputs are zero-based arrays of level characters, so the one-based
            // numbers in the test data take −1.
            var drive = _bus.StandIn.Node(node);

            Assert.True(client.Write(pump, WriteWay.Enable));
            Assert.Equal('H', drive.Outputs[enableOutput - 1]);
            Assert.True(client.Write(pump, WriteWay.Go, 1500));
            // Moving off home sets the home input to '1'. BackToBase then brings the position back
            // to 0 and the input back to '0'.
            Assert.Equal('1', drive.Inputs[homeInput - 1]);
            Assert.True(client.Write(pump, WriteWay.BackToBase));
            Assert.Equal((0d, '0'), (drive.Position, drive.Inputs[homeInput - 1]));
            // Starting from home, a Go of 1500 leaves the drive at exactly 1500.
            Assert.True(client.Write(pump, WriteWay.Go, 1500));
            Assert.Equal(1500, drive.Position);
            Assert.True(client.Write(pump, WriteWay.Disable));
            Assert.Equal('L', drive.Outputs[enableOutput - 1]);

            Assert.True(client.Write(pump, WriteWay.ChangeUserUnit, 30));
            Assert.True(client.Write(pump, WriteWay.ChangeACC, 300));
            Assert.True(client.Write(pump, WriteWay.ChangeDEC, 400));
            // The drive holds the rates as text, so 30, 300 and 400 are compared as strings.
            Assert.Equal(("30", "300", "400"), (drive.VE, drive.AC, drive.DE));
        }

        [Theory]
        [InlineData("Indicator", null, 1, 1)]
        [InlineData("Mercury", null, 7, 3)]
        [InlineData("Water", "R12", 6, 1)]
        [InlineData("Water", "R13", 6, 2)]
        public void Valve_switches_its_point(string valve, string reserve, int node, int point)
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(node);

            // Only Water uses reserve, to choose its point: R12 gives point 1 and R13 gives point
            // 2 on node 6. The other valves pass null.
            Assert.True(client.Write(valve, WriteWay.StorageHigh, reserve: reserve));
            Assert.Equal('H', drive.Outputs[point - 1]);
            Assert.True(client.Write(valve, WriteWay.StorageLow, reserve: reserve));
            Assert.Equal('L', drive.Outputs[point - 1]);
        }

        [Fact]
        public void Mercury_judge_reads_the_inputs_and_any_other_read_is_null()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(7);
            // Setting input 1 gives the inputs a known value before Judge copies them.
            drive.Inputs[0] = '0';

            // Judge returns the whole input array as a char[], not a single level.
            Assert.Equal(new string(drive.Inputs), new string((char[])client.Read("Mercury", "Judge")));
            Assert.Null(client.Read("Mercury", "OriginalPosition"));
        }
    }
}

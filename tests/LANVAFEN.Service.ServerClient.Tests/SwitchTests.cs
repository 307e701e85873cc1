/*
 * Checks that each switching module drives its output on its node to the level each command
 * implies. Further tests cover Mani's judge reading an input inverted, Cage sending its three
 * outputs in a fixed order, and SilverSulfatePipe taking its output from reserve.
 */
using LANVAFEN.Service.Model.Control;
using System.Linq;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class SwitchTests
    {
        private readonly BusFixture _bus;

        public SwitchTests(BusFixture bus) => _bus = bus;

        /// <summary>
        /// Levels differ by module: Mani goes high on OutPosition, while the other modules go low
        /// on the first command and high on the second.
        /// </summary>
        [Theory]
        [InlineData("Mani", 3, 1, WriteWay.OutPosition, 'H', WriteWay.InPosition, 'L')]
        [InlineData("DripNozzle", 2, 3, WriteWay.OutPosition, 'L', WriteWay.InPosition, 'H')]
        [InlineData("TitrationStir", 1, 2, WriteWay.TitrationStirOpen, 'L', WriteWay.TitrationStirClose, 'H')]
        [InlineData("SampleFan", 1, 4, WriteWay.StirFanOpen, 'L', WriteWay.StirFanClose, 'H')]
        [InlineData("DissolveFan", 3, 3, WriteWay.InReset, 'L', WriteWay.Stop, 'H')]
        [InlineData("LiquidStir", 2, 2, WriteWay.InReset, 'L', WriteWay.Stop, 'H')]
        public void Switch_sets_its_output(string module, int node, int output, WriteWay first, char firstLevel, WriteWay second, char secondLevel)
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(node);

            Assert.True(client.Write(module, first));
            Assert.Equal(firstLevel, drive.Outputs[output - 1]);
            Assert.True(client.Write(module, second));
            Assert.Equal(secondLevel, drive.Outputs[output - 1]);
        }

        [Fact]
        public void Mani_judge_reads_input_5()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(3);

            drive.Inputs[4] = '1';
            // Input 5 is index 4; a '1' there reads as false and a '0' as true.
            Assert.Equal(false, client.Read("Mani", "Judge"));
            drive.Inputs[4] = '0';
            Assert.Equal(true, client.Read("Mani", "Judge"));
        }

        [Fact]
        public void Cage_switches_three_outputs_in_order()
        {
            var client = _bus.Client();

            int sent = _bus.StandIn.Requests.Count;
            Assert.True(client.Write("Cage", WriteWay.OutPosition));
            Assert.True(client.Write("Cage", WriteWay.InPosition));
            // Both moves lower output 1 first, then raise the target output before lowering the
            // other: out raises 2 then lowers 3, and in raises 3 then lowers 2.
            Assert.Equal(new[] { "5SO1L", "5SO2H", "5SO3L", "5SO1L", "5SO3H", "5SO2L" }, _bus.StandIn.Requests.Skip(sent));
        }

        [Fact]
        public void SilverSulfatePipe_switches_the_output_in_its_reserve()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(4);

            // A reserve of 2 selects output 2 of node 4, which is index 1. InReset drives it low
            // and Stop drives it high.
            Assert.True(client.Write("SilverSulfatePipe", WriteWay.InReset, reserve: 2));
            Assert.Equal('L', drive.Outputs[1]);
            Assert.True(client.Write("SilverSulfatePipe", WriteWay.Stop, reserve: 2));
            Assert.Equal('H', drive.Outputs[1]);
        }
    }
}

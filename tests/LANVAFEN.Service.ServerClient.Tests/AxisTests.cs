using LANVAFEN.Service.Model.Control;
using System.Linq;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class AxisTests
    {
        private readonly BusFixture _bus;

        public AxisTests(BusFixture bus) => _bus = bus;

        /// <summary>
        /// Each row gives the module, its drive node, the 1-based input its homing pulls low and
        /// the 1-based output its cylinder switches.
        /// </summary>
        [Theory]
        [InlineData("MotorX", 1, 7, 3)]
        [InlineData("MotorY", 2, 8, 1)]
        [InlineData("MotorZ", 3, 3, 2)]
        public void Gantry_axis_moves_homes_switches_its_cylinder_and_takes_its_rates(string axis, int node, int homeInput, int cylinder)
        {
            var client = _bus.Client();
            // Node hands back the live Drive object, so the assertions see the effects of the
            // commands.
            var drive = _bus.StandIn.Node(node);

            Assert.True(client.Write(axis, WriteWay.MotorGoBack));
            Assert.Equal('0', drive.Inputs[homeInput - 1]);
            // Read returns a boxed bool, hence Assert.Equal with true instead of Assert.True.
            Assert.Equal(true, client.Read(axis, "OriginalPosition"));

            Assert.True(client.Write(axis, WriteWay.Move, 4000));
            // Homing left the position at 0, so the FL move of 4000 leaves it at 4000, and because
            // it is nonzero it resets every input to '1', which turns OriginalPosition false.
            Assert.Equal(4000, drive.Position);
            Assert.Equal(false, client.Read(axis, "OriginalPosition"));

            Assert.True(client.Write(axis, WriteWay.InReset));
            // InReset drives the cylinder output L and Move1 drives it H, and Outputs is indexed
            // from 0.
            Assert.Equal('L', drive.Outputs[cylinder - 1]);
            Assert.True(client.Write(axis, WriteWay.Move1));
            Assert.Equal('H', drive.Outputs[cylinder - 1]);

            Assert.True(client.Write(axis, WriteWay.MotorSpeed, 25));
            Assert.True(client.Write(axis, WriteWay.MotorAcSpeed, 100));
            Assert.True(client.Write(axis, WriteWay.MotorDeSpeed, 200));
            // The rates arrive as VE, AC and DE text, exactly as written.
            Assert.Equal(("25", "100", "200"), (drive.VE, drive.AC, drive.DE));
            Assert.True(client.Write(axis, WriteWay.MotorStop));
        }

        [Fact]
        public void MotorZ_moves_to_the_bottom()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(3);
            double before = drive.Position;

            Assert.True(client.Write("MotorZ", WriteWay.MoveToBottom, 500));
            // Compared with the position read before, because earlier tests may have left node 3
            // anywhere.
            Assert.Equal(before + 500, drive.Position);
        }

        [Fact]
        public void MotorT_moves_and_goes_back_to_its_origin()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(5);

            Assert.True(client.Write("MotorT", WriteWay.Move, 3000));
            Assert.Equal(false, client.Read("MotorT", "OriginalPosition"));
            Assert.True(client.Write("MotorT", WriteWay.Move1));
            // Position back at 0 means Move1 made MotorT home, and not move.
            Assert.Equal(0, drive.Position);
            Assert.Equal(true, client.Read("MotorT", "OriginalPosition"));
        }

        [Fact]
        public void Dissolve_moves_goes_out_and_comes_in_by_hand_and_with_three_shakes()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(4);

            Assert.True(client.Write("Dissolve", WriteWay.Move, 40000));
            Assert.Equal(40000, drive.Position);
            Assert.True(client.Write("Dissolve", WriteWay.OutPosition));
            // OutPosition on Dissolve homes on input 3, which is index 2.
            Assert.Equal((0d, '0'), (drive.Position, drive.Inputs[2]));

            int sent = _bus.StandIn.Requests.Count;
            Assert.True(client.Write("Dissolve", WriteWay.InPosition, manualOrAuto: "Manual"));
            // Manual InPosition has to start with the homing command itself, with no moves before
            // it.
            Assert.Equal("4SH4L", _bus.StandIn.Requests[sent]);
            Assert.Equal(true, client.Read("Dissolve", "OriginalPosition"));

            sent = _bus.StandIn.Requests.Count;
            Assert.True(client.Write("Dissolve", WriteWay.InPosition, manualOrAuto: "Auto"));
            // Three shakes of -2000 then +2000 steps, then homing on input 4; IS polls are
            // dropped, so only moves and homing are compared.
            Assert.Equal(
                new[] { "4FL-2000", "4FL2000", "4FL-2000", "4FL2000", "4FL-2000", "4FL2000", "4SH4L" },
                _bus.StandIn.Requests.Skip(sent).Where(request => !request.EndsWith("IS")));
            Assert.Equal(true, client.Read("Dissolve", "OriginalPosition"));
        }

        [Fact]
        public void Timer_moves_goes_out_switches_the_serum_stirrer_and_judges_input_8()
        {
            var client = _bus.Client();
            var drive = _bus.StandIn.Node(4);

            Assert.True(client.Write("Timer", WriteWay.Move, 1000));
            Assert.Equal(false, client.Read("Timer", "Judge"));
            // Timer shares node 4 with Dissolve; the FL move had set every input to '1', and
            // pulling input 8 low by hand is what turns Judge true.
            drive.Inputs[7] = '0';
            Assert.Equal(true, client.Read("Timer", "Judge"));

            Assert.True(client.Write("Timer", WriteWay.OutPosition));
            Assert.Equal((0d, '0'), (drive.Position, drive.Inputs[2]));

            Assert.True(client.Write("Timer", WriteWay.ImmobSerumStirOpen));
            // The serum stirrer is output 4: L when open, H when closed.
            Assert.Equal('L', drive.Outputs[3]);
            Assert.True(client.Write("Timer", WriteWay.ImmobSerumStirClose));
            Assert.Equal('H', drive.Outputs[3]);
        }
    }
}

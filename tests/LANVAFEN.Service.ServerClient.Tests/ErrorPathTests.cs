/*
 * Checks how the client fails. Rejected write ways, reserves and module names throw
 * ArgumentNullException naming the value, with nothing sent on the bus. Stalled drives make the
 * waits end with false within the fixture's 1000 ms motor timeout, and a port whose far end is
 * gone gives an empty reply. Request counts taken before each call prove that nothing was sent,
 * and Bus.Within turns a hang into a failure.
 */
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.RS485;
using StandIn;
using System;
using System.Linq;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class ErrorPathTests
    {
        private readonly BusFixture _bus;

        public ErrorPathTests(BusFixture bus) => _bus = bus;

        /// <summary>
        /// ParamName carries the way's Description and not its name.
        /// </summary>
        [Theory]
        [InlineData("MotorX", WriteWay.Go, "运行")]
        [InlineData("FAS", WriteWay.Move, "移动")]
        public void Unsupported_write_way_throws_with_its_description_and_sends_nothing(string module, WriteWay way, string description)
        {
            var client = _bus.Client();
            int sent = _bus.StandIn.Requests.Count;

            var error = Assert.Throws<ArgumentNullException>(() => client.Write(module, way));
            Assert.Equal(description, error.ParamName);
            Assert.Equal(sent, _bus.StandIn.Requests.Count);
        }

        [Fact]
        public void Water_with_an_unknown_reserve_name_throws_and_sends_nothing()
        {
            var client = _bus.Client();
            int sent = _bus.StandIn.Requests.Count;

            // "R25" is not a PID, so Water gets it as text, and Water does not know it.
            var error = Assert.Throws<ArgumentNullException>(() => client.Write("Water", WriteWay.StorageHigh, reserve: "R25"));
            Assert.Equal("R25", error.ParamName);
            Assert.Equal(sent, _bus.StandIn.Requests.Count);
        }

        [Fact]
        public void Unknown_module_name_throws_so_no_earlier_module_is_driven()
        {
            var client = _bus.Client();
            // MotorX is built first, so the unknown name must not reach it; the unchanged count
            // shows that no MotorX command went out.
            client.Factory("MotorX");
            int sent = _bus.StandIn.Requests.Count;

            var error = Assert.Throws<ArgumentNullException>(() => client.Write("MotorQ", WriteWay.Move, 100));
            Assert.Equal("MotorQ", error.ParamName);
            Assert.Equal(sent, _bus.StandIn.Requests.Count);
        }

        [Fact]
        public void A_stalled_axis_makes_homing_and_the_waits_for_it_give_up_with_false()
        {
            var client = _bus.Client();
            var drives = new[] { 1, 3, 4 }.Select(_bus.StandIn.Node).ToArray();
            try
            {
                // A stalled drive ignores homing, and it answers SC with 0001 instead of 0009.
                foreach (var drive in drives) drive.Stalled = true;
                // The homing sensor never drops, so the write gives up with false once
                // MotorWaitTimeout runs out.
                Assert.False(Bus.Within(() => client.Write("MotorX", WriteWay.MotorGoBack)));
                Assert.False(Bus.Within(() => client.Write("Dissolve", WriteWay.InPosition, manualOrAuto: "Manual")));
                int sent = _bus.StandIn.Requests.Count;
                Assert.False(Bus.Within(() => client.Write("Mani", WriteWay.OutPosition)));
                // Mani's wait has to fail before it switches node 3's output 1 high.
                Assert.DoesNotContain("3SO1H", _bus.StandIn.Requests.Skip(sent));
            }
            finally
            {
                // Drives are shared with later tests, so the stall is undone even when an
                // assertion fails.
                foreach (var drive in drives) drive.Stalled = false;
            }
        }

        [Fact]
        public void A_port_that_fails_every_send_gives_an_empty_reply_and_frees_the_bus()
        {
            _bus.Client();
            string gone = _bus.Link + "-gone";
            try
            {
                // The port's other end goes away after the open, so the write on it throws.
                foreach (Func<string> send in new Func<string>[] { () => Rs485Client.SendData("1SC\r", '\r'), () => Rs485Client.SendData(":010310000001EB\r\n", "\r\n") })
                {
                    // Disposing right after Open kills socat and removes the link, so the SendData
                    // that follows writes to a dead port.
                    using (new DeviceStandIn(gone)) Assert.True(Rs485Client.Open(gone));
                    // A drive command and a Modbus frame, each with its own terminator, must both
                    // come back as "" and not as an exception or a hang.
                    Assert.Equal("", Bus.Within(send));
                }
            }
            finally
            {
                // Reopens the fixture's link so that later tests find the shared bus working.
                Assert.True(Bus.Within(() => Rs485Client.Open(_bus.Link)));
            }
        }
    }
}

/*
 * Checks what Open returns for a missing port, for auto-detection and for the configured port, in
 * that order, with the shared link closed first.
 */
using LANVAFEN.Service.ServerClient.RS485;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class OpenBusTests
    {
        private readonly BusFixture _bus;

        public OpenBusTests(BusFixture bus) => _bus = bus;

        [Fact]
        public void Open_answers_for_a_missing_port_for_auto_detection_and_for_the_configured_port()
        {
            _bus.Client();
            // Closing after Client() makes each Open below start with no port held.
            Rs485Client.Close();

            var missing = _bus.Config();
            missing.Port = "/tmp/no-such-port";
            // A port that cannot be opened is returned by its given name, paired with false.
            Assert.Equal(("/tmp/no-such-port", false), new OptClient(missing).Open());

            // No drive answers "1SC" on the machine's own serial ports.
            var auto = _bus.Config();
            auto.IsAutoGetPort = true;
            Assert.Equal(("NULL", false), new OptClient(auto).Open());

            // Left open for the tests after.
            Assert.Equal((_bus.Link, true), new OptClient(_bus.Config()).Open());
        }
    }
}

using LANVAFEN.Service.Model.Control;
using System;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    [Collection("Bus")]
    public class ErrorPathTests
    {
        private readonly BusFixture _bus;

        public ErrorPathTests(BusFixture bus) => _bus = bus;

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

            var error = Assert.Throws<ArgumentNullException>(() => client.Write("Water", WriteWay.StorageHigh, reserve: "R25"));
            Assert.Equal("R25", error.ParamName);
            Assert.Equal(sent, _bus.StandIn.Requests.Count);
        }
    }
}

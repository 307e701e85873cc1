using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient;
using StandIn;
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace LANVAFEN.Service.ServerClient.Tests
{
    /// <summary>
    /// One device stand-in on a temporary link for every test: the bus is static, so the tests
    /// share it and run one after another.
    /// </summary>
    public sealed class BusFixture : IDisposable
    {
        public string Link { get; } = Path.Combine(Path.GetTempPath(), "ttyRS485-" + Guid.NewGuid().ToString("N"));

        public DeviceStandIn StandIn { get; }

        public BusFixture()
        {
            StandIn = new DeviceStandIn(Link);
        }

        /// <summary>
        /// The shipped config, with Port set to the stand-in's link, no cooling wait and a short
        /// wait for a motor.
        /// </summary>
        public ReadConfigUtil Config()
        {
            var config = new ReadConfigUtil(Path.Combine(AppContext.BaseDirectory, "ServerClientConfig.xml"));
            config.Port = Link;
            config.CoolingPipeWatingTime = 0;
            config.MotorWaitTimeout = 1000;
            return config;
        }

        /// <summary>
        /// A client as the example joins it, with the bus open.
        /// </summary>
        public OptClient Client()
        {
            var client = new OptClient(Config());
            Assert.Equal((Link, true), client.Open());
            return client;
        }

        public void Dispose() => StandIn.Dispose();
    }

    [CollectionDefinition("Bus")]
    public class BusCollection : ICollectionFixture<BusFixture>
    {
    }

    /// <summary>
    /// Write and Read of one module, through OptClient.Factory as the example calls them.
    /// </summary>
    public static class Bus
    {
        public static bool Write(this OptClient client, string typeName, WriteWay way, long distance = 0, object reserve = null, string manualOrAuto = null) =>
            client.Factory(typeName).Write(new PortArgs { TypeName = typeName, WriteWay = way, Distance = distance, Reserve = reserve, ManualOrAuto = manualOrAuto });

        public static object Read(this OptClient client, string typeName, string readWay = null) =>
            client.Factory(typeName).Read(new PortArgs { TypeName = typeName, ReadWay = readWay });

        /// <summary>
        /// The result of a call that has to end within 15 s, so that a hang fails the test.
        /// </summary>
        public static T Within<T>(Func<T> call)
        {
            var task = Task.Run(call);
            Assert.True(task.Wait(TimeSpan.FromSeconds(15)), "the call did not return");
            return task.Result;
        }
    }
}

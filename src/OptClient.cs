/*
 * Routes read and write requests to one controller per device name, each built from the config on
 * first use and then cached. Factory selects the current controller and returns this, so calls
 * chain as Factory(name).Write(args). Write and Read go to whatever controller the last Factory
 * call selected, so Factory must run first. Before each call the node id is replaced from the
 * configured name-to-id map when the request's TypeName is in it. Open creates one ClientPort on
 * first use and reuses it afterwards.
 */
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.Model.Dao;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.LiquidPump;
using LANVAFEN.Service.ServerClient.PortControl;
using LANVAFEN.Service.ServerClient.RS485Control;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace LANVAFEN.Service.ServerClient
{
    public class OptClient
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(OptClient));
        private PortControlImp _client;
        private ClientPort _clientPort;
        private readonly ReadConfigUtil _config;
        /// <summary>
        /// Config map from TypeName to bus node id, used by Write and Read to override args.NodeId.
        /// </summary>
        private readonly Dictionary<string, byte> _nodeIDs;
        /// <summary>
        /// Cache of controllers keyed by the exact name passed to Factory, so
        /// "PotassiumDichromate_Low" and "PotassiumDichromate_High" each get their own
        /// PotassiumDichromatePort instance.
        /// </summary>
        private readonly ConcurrentDictionary<string, PortControlImp> _clients;

        /// <summary>
        /// 构造
        /// </summary>
        public OptClient(ReadConfigUtil config)
        {
            _config = config;
            _nodeIDs = _config.ModBusNodeIDs;
            _clients = new ConcurrentDictionary<string, PortControlImp>();
        }

        /// <summary>
        /// 打开客户端
        /// </summary>
        /// <returns></returns>
        public (string name, bool isOpen) Open()
        {
            // Repeated Open calls reuse the same ClientPort.
            if (_clientPort == null) _clientPort = new ClientPort(_config);
            return _clientPort.OpenClient();
        }

        #region 指令工厂

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public OptClient Factory(string typeName)
        {
            try
            {
                // A name seen before returns the cached controller without building a new one.
                if (_clients.TryGetValue(typeName, out PortControlImp clientBack))
                {
                    _client = clientBack;
                    return this;
                }
                PortControlImp client = typeName switch
                {
                    "MotorX" => new MotorXPort(_config),
                    "MotorY" => new MotorYPort(_config),
                    "MotorZ" => new MotorZPort(_config),
                    "MotorT" => new MotorTPort(_config),
                    "Dissolve" => new DissolvePort(_config),
                    "Mani" => new ManiPort(_config),
                    "Heat" => new HeatingControl(_config),
                    "Cage" => new CagePort(_config),
                    "DripNozzle" => new DripNozzlePort(_config),
                    "TitrationStir" => new TitrationStirPort(_config),
                    "FAS" => new FASPort(_config),
                    "Water" => new WaterPort(_config),
                    "Indicator" => new IndicatorPort(_config),
                    "Mercury" => new MercuryPort(_config),
                    "PotassiumDichromate_Low" or "PotassiumDichromate_High" => new PotassiumDichromatePort(_config),
                    "SilverSulfate" => new SilverSulfatePort(_config),
                    "SilverSulfatePipe" => new SilverSulfatePipePort(_config),
                    "Timer" => new TimerPort(_config),
                    "DissolveFan" => new DissolveFanPort(_config),
                    "SampleFan" => new SampleFanPort(_config),
                    "LiquidStir" => new LiquidStirPort(_config),
                    _ => throw new ArgumentNullException(typeName),
                };
                // If another thread added the same name first, TryAdd leaves that instance in
                // place and the indexer below picks it, so each name maps to a single controller.
                _clients.TryAdd(typeName, client);
                _client = _clients[typeName];
                return this;
            }
            catch (Exception ex)
            {
                // An unknown name is logged and thrown on, so no later Write or Read goes to the
                // previous controller.
                logger.LogError(ex.ToString());
                throw;
            }
        }
        #endregion

        /// <summary>
        /// 写操作
        /// </summary>
        public bool Write(PortArgs args)
        {
            // Only a TypeName found in the map changes NodeId; otherwise the caller's value is
            // sent unchanged. The passed args object itself is modified.
            if (_nodeIDs.TryGetValue(args.TypeName, out var nodeid)) args.NodeId = nodeid;
            return _client.Write(args);
        }
        /// <summary>
        /// 读操作
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            if (_nodeIDs.TryGetValue(args.TypeName, out var nodeid)) args.NodeId = nodeid;
            return _client.Read(args);
        }
    }
}

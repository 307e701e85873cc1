using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;
using System;
using System.Threading;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// D轴
    /// </summary>
    public class DissolvePort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(DissolvePort));
        private readonly ReadConfigUtil _config;
        private double speedD = 0.0;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="config"></param>
        public DissolvePort(ReadConfigUtil config) : base(config)
        {
            _config = config;
            config.GetSpeed.ForEach(item =>
            {
                // The speed comes from the "MotorD" entry in configuration.
                if (item.NodeName == "MotorD") speedD = item.Speed;
            });
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            return args.ReadWay switch
            {
                "OriginalPosition" => GetOriginalPosition(args),//读原点位置
                _ => JudgeStorage(args.NodeId),
            };
        }

        /// <summary>
        /// 归零
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic GetOriginalPosition(PortArgs args)
        {
            char[] res = JudgeStorage(args.NodeId);
            if (res == null || res.Length < 4) return false;
            // Uses the fourth status character, unlike MotorTPort, which uses the third.
            return res[3].Equals('0');
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            return args.WriteWay switch
            {
                WriteWay.OutPosition => MotorGoBack(args.NodeId, 3), //返回原点
                WriteWay.InPosition => MotorGoBackDissolvePortM(args),//进样
                WriteWay.Move => Move(args.NodeId, args.Distance, speedD),//往前
                WriteWay.Stop => MotorStop(args.NodeId),//停止
                WriteWay.Speed => MotorSpeed(args.NodeId, args.Distance),//设置速度
                WriteWay.Acceleration => MotorAcSpeed(args.NodeId, args.Distance),//设置加速度
                WriteWay.Deceleration => MotorDeSpeed(args.NodeId, args.Distance),//设置减速度
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }

        /// <summary>
        /// In Auto mode it shakes back and forth three times by ±2000×DissolveMoveDistance, pausing
        /// 800 ms after each stroke. After the last stroke it waits CoolingPipeWatingTime×15000 ms,
        /// and only then homes with mode 4, which gives the result.
        /// </summary>
        private bool MotorGoBackDissolvePortM(PortArgs args)
        {
            if (args.ManualOrAuto == "Auto")
            {
                for (int i = 0; i < 3; i++)
                {
                    MotorMove(args.NodeId, -2000d * _config.DissolveMoveDistance);
                    Thread.Sleep(800);
                    MotorMove(args.NodeId, 2000d * _config.DissolveMoveDistance);
                    // For example, a CoolingPipeWatingTime of 2 gives a 30000 ms wait.
                    Thread.Sleep(i < 2 ? 800 : Convert.ToInt32(_config.CoolingPipeWatingTime) * 15000);
                }
            }
            return MotorGoBackDissolvePort(args.NodeId, 4);
        }
    }
}

using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using System;
using LANVAFEN.Service.ServerClient.TempController;
using LANVAFEN.Service.Common.Extend;
using System.Threading;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    /// <summary>
    /// 酸算加热模块
    /// </summary>
    public class ManiPort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(ManiPort));
        /// <summary>
        /// 控制器
        /// </summary>
        /// <param name="config"></param>
        public ManiPort(ReadConfigUtil config) : base(config)
        {
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            // OutPosition sets output 1 high and InPosition sets it low.
            bool res = args.WriteWay switch
            {
                WriteWay.OutPosition => zMotorStorage(args, "H"),//Z轴进
                WriteWay.InPosition => zMotorStorage(args, "L"),//Z轴退
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            // The 500 ms pause follows every write.
            Thread.Sleep(500);
            return res;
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
                "Judge" => GetJudge(args),//读接近开关 
                "OriginalPosition" => JudgeStorage(args.NodeId),//读原点位置
                _ => throw new ArgumentNullException(args.ReadWay),
            };
        }

        /// <summary>
        /// 接近开关
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool GetJudge(PortArgs args)
        {
            char[] res = JudgeStorage(args.NodeId);
            if (res == null || res.Length < 5) return false;
            return res[4].Equals('0');
        }

        /// <summary>
        /// Waits by polling JudgeXYZMove(3) every 300 ms until the reply is "0009\r" or "0209\r".
        /// An empty reply, or no such reply within MotorWaitTimeout, returns false. Only after that
        /// does it switch output 1.
        /// </summary>
        private bool zMotorStorage(PortArgs args, string op)
        {
            //2024/10/17 添加判断逻辑---Z轴XOY坐标是否处于底部0位置
            if (!WaitXYZMoveDone(3, DateTime.Now.AddMilliseconds(MotorWaitTimeout))) return false;
            return MotorStorage(args.NodeId, 1, op);
        }
    }
}

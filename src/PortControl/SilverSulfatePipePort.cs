using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;
using System;
using System.Threading;

namespace LANVAFEN.Service.ServerClient.PortControl
{
    /// <summary>
    /// 硫酸银管端口
    /// </summary>
    public class SilverSulfatePipePort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(SilverSulfatePipePort));

        public SilverSulfatePipePort(ReadConfigUtil config) : base(config)
        {
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            bool res = args.WriteWay switch
            {
                WriteWay.InReset => tMotorStorage(args, "L"),//X进，归位――取针
                WriteWay.Stop => tMotorStorage(args, "H"),//X出，返程――用试管取针
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
            // The fixed 500 ms pause is applied after every write, whether it succeeded or failed.
            Thread.Sleep(500);
            return res;
        }

        /// <summary>
        /// Polls JudgeXYZMove(4) every 300 ms until it reports "0009\r" or "0209\r", and only then
        /// moves the actuator. An empty reply, or no such reply within MotorWaitTimeout, aborts
        /// with false.
        /// </summary>
        private bool tMotorStorage(PortArgs args, string op)
        {
            //2024/10/17 添加判断逻辑---Z轴XOY坐标是否处于底部0位置
            if (!WaitXYZMoveDone(4, DateTime.Now.AddMilliseconds(MotorWaitTimeout))) return false;
            // Reserve carries the output index and must convert to an int.
            return MotorStorage(args.NodeId, Convert.ToInt32(args.Reserve), op);
        }
    }
}

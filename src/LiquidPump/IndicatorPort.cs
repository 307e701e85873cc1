/*
 * Switches output 1 of a node high or low over the shared RS-485 bus, and reads back the node's
 * input states.
 */
using System;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;

namespace LANVAFEN.Service.ServerClient.LiquidPump
{
    /// <summary>
    /// 指示剂瓶
    /// </summary>
    public class IndicatorPort : SerialPortImp, PortControlImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = Common.Logging.LogFactory.BuildLogger(typeof(IndicatorPort));
        public IndicatorPort(ReadConfigUtil config) : base(config)
        {
        }

        public object Read(PortArgs args)
        {
            // Returns the IS reply digits in reverse order, so index 0 is the last digit of the
            // reply.
            return JudgeStorage(args.NodeId);
        }

        public bool Write(PortArgs args)
        {
            string flag;
            // Only StorageLow and StorageHigh are accepted; every other WriteWay throws before any
            // command is sent.
            switch (args.WriteWay)
            {
                case WriteWay.StorageLow:
                    flag = "L";
                    break;
                case WriteWay.StorageHigh:
                    flag = "H";
                    break;
                default:
                    throw new ArgumentNullException(ExtendUtil.GetEnumDesc<WriteWay>(args.WriteWay));
            }
            //写寄存器
            return MotorStorage(args.NodeId, 1, flag);
        }
    }
}

/*
 * Sets output 3 of a node high or low and, when asked with ReadWay "Judge", returns the node's
 * input states, last digit first.
 */
using System;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;

namespace LANVAFEN.Service.ServerClient.LiquidPump
{
    public class MercuryPort : SerialPortImp, PortControlImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = Common.Logging.LogFactory.BuildLogger(typeof(MercuryPort));
        public MercuryPort(ReadConfigUtil config) : base(config)
        {
        }

        public object Read(PortArgs args)
        {
            // Stays null for any ReadWay other than "Judge", which must match exactly, including
            // case.
            object reStr = null;
            switch (args.ReadWay)
            {
                case "Judge":
                    reStr = JudgeStorage(args.NodeId);
                    break;
            }
            return reStr;
        }

        public bool Write(PortArgs args)
        {
            string flag;
            // StorageLow maps to L and StorageHigh to H, so the command sent is "{node}SO3L\r" or
            // "{node}SO3H\r".
            switch (args.WriteWay)
            {
                case WriteWay.StorageLow:
                    flag = "L";
                    break;
                case WriteWay.StorageHigh:
                    flag = "H";
                    break;
                default:
                    // Other WriteWay values throw before anything is written.
                    throw new ArgumentNullException(ExtendUtil.GetEnumDesc<WriteWay>(args.WriteWay));
            }
            //写寄存器
            return MotorStorage(args.NodeId, 3, flag);
        }
    }
}

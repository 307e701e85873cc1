/*
 * Opens or closes one of two outputs on a node. Output 1 is chosen for positions R1 to R12 and
 * output 2 for R13 to R24, taken from args.Reserve, and the level comes from WriteWay. Reading is
 * not supported.
 */
using System;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.TempController;

namespace LANVAFEN.Service.ServerClient.LiquidPump
{
    public class WaterPort : SerialPortImp, PortControlImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = Common.Logging.LogFactory.BuildLogger(typeof(WaterPort));
        public WaterPort(ReadConfigUtil config) : base(config)
        {

        }

        public object Read(PortArgs args)
        {
            // Every read throws NotSupportedException.
            throw new NotSupportedException();
        }

        public bool Write(PortArgs args)
        {
            //R1~R12=1、R13~R24=2
            int id;
            // Matches the exact text of Reserve.ToString(), so "r5" or " R5" fall to the default
            // and throw. Example: "R14" gives id 2.
            switch (args.Reserve.ToString())
            {
                case "R1":
                case "R2":
                case "R3":
                case "R4":
                case "R5":
                case "R6":
                case "R7":
                case "R8":
                case "R9":
                case "R10":
                case "R11":
                case "R12":
                    id = 1;
                    break;
                case "R13":
                case "R14":
                case "R15":
                case "R16":
                case "R17":
                case "R18":
                case "R19":
                case "R20":
                case "R21":
                case "R22":
                case "R23":
                case "R24":
                    id = 2;
                    break;
                default:
                    // The unmatched Reserve text becomes the parameter name, and nothing is sent
                    // to the node.
                    throw new ArgumentNullException(args.Reserve.ToString());
            }
            string flag;
            // The position is checked first, so an unknown position throws even when WriteWay is
            // valid.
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
            // Example: Reserve "R3" with StorageHigh on node 2 sends "2SO1H\r".
            return MotorStorage(args.NodeId, id, flag);
        }
    }
}

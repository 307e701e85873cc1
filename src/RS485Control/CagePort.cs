/*
 * Moves a cage mechanism by switching three outputs on one node, and reads its status. Each write
 * runs a fixed three-step sequence and then waits 5 s.
 */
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
    public class CagePort : SerialPortImp, PortControlImp
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(CagePort));

        public CagePort(ReadConfigUtil config) : base(config)
        {
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public dynamic Read(PortArgs args)
        {
            // Only "OriginalPosition" is accepted and returns the raw status from JudgeStorage;
            // any other ReadWay throws.
            return args.ReadWay switch
            {
                "OriginalPosition" => JudgeStorage(args.NodeId),
                _ => throw new ArgumentNullException(args.ReadWay),
            };
        }

        /// <summary>
        /// 写
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public bool Write(PortArgs args)
        {
            // Both sequences first set output 1 to "L". Moving out then raises 2 and drops 3,
            // while moving in raises 3 and drops 2, in that order.
            var steps = args.WriteWay switch
            {
                WriteWay.OutPosition => new (int, string)[]//出清洗台气体管道
                {
                    ( 1,"L"),
                    (2,"H"),
                    ( 3,"L")
                },
                WriteWay.InPosition => new (int, string)[]//进清洗台气体管道
                {
                    ( 1,"L"),
                    ( 3,"H"),
                    ( 2,"L")
                },
                _ => throw new ArgumentNullException("None"),
            };
            bool res = true;
            for (int i = 0; i < steps.Length; i++)
            {
                // The &= lets every step run even after one fails, and the result is true only if
                // all three steps succeeded.
                res &= MotorStorage(args.NodeId, steps[i].Item1, steps[i].Item2);
            }
            // The 5 s pause runs whether or not the steps succeeded.
            Thread.Sleep(5000);
            return res;
        }
    }
}

/*
 * Drives the Z-axis motor. Read returns a home-position flag from status character 2, or the raw
 * reply. Write maps each WriteWay to a single command. Unlike X and Y, a plain Move first waits
 * for nodes 1 and 2 to report done under one shared deadline, so Z starts only after both finish
 * or the wait fails. MoveToBottom skips that wait.
 */
using Microsoft.Extensions.Logging;
using System;
using System.IO.Ports;
using System.Threading;
using LANVAFEN.Service.Common.Logging;
using LANVAFEN.Service.Common.Extend;
using LANVAFEN.Service.Model.Control;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.Common.ReadXML;

namespace LANVAFEN.Service.ServerClient.RS485Control
{
    public partial class MotorZPort : TempController.SerialPortImp, PortControlImp
    {
        double speedZ = 0;

        public object Read(PortArgs args)
        {
            return  args.ReadWay switch
            {
                "OriginalPosition" => GetOriginalPosition(args),
                _ =>  JudgeStorage(args.NodeId)
            };
        }
        /// <summary>
        /// True when character 2 of the status reply is '0'; null or short gives false.
        /// </summary>
        public object GetOriginalPosition(PortArgs args)
        {
            char[] res = JudgeStorage(args.NodeId);
            // A reply of "ab0" gives true and "ab1" gives false. Only index 2 is inspected.
            if (res == null || res.Length < 3)
                return false;
            else
                return res[2].Equals('0');
        }
        public bool Write(PortArgs args)
        {
            // Any unlisted WriteWay throws ArgumentNullException before a command is sent.
            return args.WriteWay switch
            {
                WriteWay.Move => zMove(args),
                WriteWay.MotorGoBack => MotorGoBack(args.NodeId, 3),
                WriteWay.MotorStop => MotorStop(args.NodeId),
                WriteWay.MotorSpeed => MotorSpeed(args.NodeId, args.Distance),
                WriteWay.MotorAcSpeed => MotorAcSpeed(args.NodeId, args.Distance),
                WriteWay.MotorDeSpeed => MotorDeSpeed(args.NodeId, args.Distance),
                WriteWay.MoveToBottom => Move(args.NodeId, args.Distance, 1000,speedMoveToBottom),//2000
                WriteWay.InReset => MotorStorage(args.NodeId, 2, "L"),//Z回，原点
                WriteWay.Move1 => MotorStorage(args.NodeId, 2, "H"),//Z往前，位置
                _ => throw new ArgumentNullException(args.WriteWay.GetEnumDesc()),
            };
        }

        private bool zMove(PortArgs args)
        {
            // Both waits together end after MotorWaitTimeout; an empty reply, or the end of the
            // wait, cancels the move by returning false.
            DateTime deadline = DateTime.Now.AddMilliseconds(MotorWaitTimeout);
            // The || short-circuits, so node 2 is polled only after node 1 succeeds. Node 2 then
            // gets only the time node 1 left before the shared deadline.
            if (!WaitXYZMoveDone(1, deadline) || !WaitXYZMoveDone(2, deadline))
                return false;
            return Move(args.NodeId, args.Distance, 50, speedZ);
        }
    }
}

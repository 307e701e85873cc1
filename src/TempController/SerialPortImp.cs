using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.RS485;
using LogFactory = LANVAFEN.Service.Common.Logging.LogFactory;

namespace LANVAFEN.Service.ServerClient.TempController
{
    /// <summary>
    /// rs232-485公共类  直接点动移液泵和微量润滑泵，此处合并
    /// </summary>
    public abstract class SerialPortImp
    {
        static readonly Microsoft.Extensions.Logging.ILogger logger = LogFactory.BuildLogger(typeof(SerialPortImp));

        private readonly ReadConfigUtil _config;

        protected SerialPortImp(ReadConfigUtil config)
        {
            _config = config;
        }

        /// <summary>
        /// 等待电机回原点或到位的最长时间(ms)
        /// </summary>
        protected int MotorWaitTimeout => _config.MotorWaitTimeout;

        /// <summary>
        /// 发送指令，返回第一行结尾是%\r的指令(成功)
        /// </summary>
        /// <param name="value"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        protected virtual bool SendFormat(string value, object port)
        {
            if (!Rs485Client.IsValid) return false;

            string sCmdString = Rs485Client.SendData(value, '\r');

            // port is stringified, so for node 3 the expected reply is "3%\r". Any other reply,
            // including a partial one, counts as failure.
            return port + "%" + "\r" == sCmdString;
        }

        /// <summary>
        /// 电机停止
        /// </summary>
        public bool MotorStop(byte nodeId)
        {
            string command = $"{nodeId}ST\r";

            return SendFormat(command, nodeId);
        }

        /// <summary>
        /// 电机移动
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        protected bool MotorMove(params object[] args)
        {
            // args[0] is the node and args[1] is the distance. For example, (2, 4000) gives
            // "2FL4000\r". At least two arguments are required, or string.Format throws.
            string command = string.Format(CultureInfo.InvariantCulture, "{0}FL{1}\r", args);

            var f = SendFormat(command, args[0]);
            logger.LogInformation($"写入电机移动，端口：{args[0]}，数据：{command}，写入：{(f ? "成功" : "失败")}");
            return f;

        }

        /// <summary>
        /// 写寄存器高低点位
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="address">1：主容器，2：红药瓶，3：黄药瓶，4：吹扫盘，5：反应物瓶</param>
        /// <param name="way">H：高点位，L：低点位</param>
        public bool MotorStorage(byte nodeId, int address, string way)
        {
            // For example, node 3, point 1, "H" gives "3SO1H\r". way must be "H" or "L".
            string command = $"{nodeId}SO{address}{way}\r";

            var f = SendFormat(command, nodeId);
            logger.LogInformation($"写入寄存器数据，端口：{nodeId}，地址：{address}，数据：{command}，写入：{(f ? "成功" : "失败")}");
            return f;
        }

        /// <summary>
        /// 读电机寄存器数据--IS，反馈第1-8个寄存器的数值,8=0表示开启
        /// </summary>
        /// <returns></returns>
        public char[] JudgeStorage(byte nodeId)
        {
            string command = $"{nodeId}IS\r";
            string value = Rs485Client.SendData(command, '\r');
            //value的值为：{0}IS=01001110\r
            value = value.Replace($"{nodeId}IS=", string.Empty).Replace("\r", string.Empty);
            char[] chars = value.Reverse().ToArray();
            return chars;
        }

        /// <summary>
        /// 读XYZ电机寄存器数据--SC，反馈第0-0个寄存器的数值,0,1,2 对应XYZ电机水平、垂直运动和夹持器到位
        /// </summary>
        /// <returns></returns>
        public string JudgeXYZMove(byte nodeId)
        {
            string command = $"{nodeId}SC\r";
            if (!Rs485Client.IsValid) return "";

            string value = Rs485Client.SendData(command, '\r');
            // A reply with no '=' gives "", as an empty reply does.
            string data = value.Split('=').ElementAtOrDefault(1) ?? "";
            return data;
        }

        /// <summary>
        /// 等待XYZ电机到位: polls JudgeXYZMove(nodeId) every 300 ms until it answers "0009\r" or
        /// "0209\r". An empty reply, or none of those by the deadline, gives false.
        /// </summary>
        protected bool WaitXYZMoveDone(byte nodeId, DateTime deadline)
        {
            string res = "";
            while (res != "0009\r" && res != "0209\r")
            {
                string xyz = JudgeXYZMove(nodeId);
                if (xyz.Equals("") || DateTime.Now > deadline)
                    return false;
                res = xyz;
                Thread.Sleep(300);
            }
            return true;
        }


        /// <summary>
        /// 电机返回原点功能
        /// </summary>
        /// <param name="type">0：原级回正和复位，1：视情况而定超时复位，2：传感器1和复位，3：传感器2和复位，4：传感器3和复位,5：传感器4和复位</param>
        public bool MotorGoBack(byte nodeId, int type)
        {
            string command = $"{nodeId}FS{type}L\r";

            var f = SendFormat(command, nodeId);
            logger.LogInformation($"写入返回原点数据，端口：{nodeId}，数据：{command}，写入：{(f ? "成功" : "失败")}");
            if (!f) return f;
            return WaitHomed(nodeId, type);
        }

        /// <summary>
        /// Polls with no delay until the drive reports input type as '0', or gives up with false
        /// after MotorWaitTimeout.
        /// </summary>
        private bool WaitHomed(byte nodeId, int type)
        {
            bool f;
            DateTime deadline = DateTime.Now.AddMilliseconds(MotorWaitTimeout);
            do
            {
                char[] chars = JudgeStorage(nodeId);
                if (chars == null || chars.Length < type)
                {
                    f = false;
                }
                else
                {
                    // type is 1-based for the input index. A type of 0 throws
                    // IndexOutOfRangeException.
                    f = chars[type - 1].Equals('0');
                }
            } while (!f && DateTime.Now < deadline);

            // Waits 500 ms after homing completes or gives up before the caller moves on.
            Thread.Sleep(500);

            return f;
        }

        /// <summary>
        /// 电机返回原点功能(吹扫盘返回原点后，运动一段距离)
        /// </summary>
        /// <param name="type">0：原级回正和复位，1：视情况而定超时复位，2：传感器1和复位，3：传感器2和复位，4：传感器3和复位,5：传感器4和复位</param>
        public bool MotorGoBackDissolvePort(byte nodeId, int type)
        {
            // Uses SH instead of FS. The polling afterward behaves the same as MotorGoBack.
            string command = $"{nodeId}SH{type}L\r";

            var f = SendFormat(command, nodeId);
            logger.LogInformation($"写入返回原点数据，端口：{nodeId}，数据：{command}，写入：{(f ? "成功" : "失败")}");
            if (!f) return f;
            return WaitHomed(nodeId, type);
        }

        /// <summary>
        /// 设置运行速度，脉冲数/s
        /// </summary>
        /// <param name="speed"></param>
        protected bool MotorSpeed(byte nodeId, double speed)
        {
            // The double is formatted with the invariant culture, so the decimal separator is '.'.
            string command = FormattableString.Invariant($"{nodeId}VE{speed}\r");

            return SendFormat(command, nodeId);
        }

        /// <summary>
        /// 设置加速度，脉冲数/s2
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        protected bool MotorAcSpeed(byte nodeId, double speed)
        {
            string command = FormattableString.Invariant($"{nodeId}AC{speed}\r");
            return SendFormat(command, nodeId);
        }

        /// <summary>
        /// 设置减速度，脉冲数/s2
        /// </summary>
        /// <param name="speed"></param>
        protected bool MotorDeSpeed(byte nodeId, double speed)
        {
            string command = FormattableString.Invariant($"{nodeId}DE{speed}\r");

            return SendFormat(command, nodeId);
        }

        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="distance">长度</param>
        /// <param name="interval">间隔</param>
        /// <param name="speed">速度</param>
        public bool Move(byte nodeId, long distance, int interval, double speed)
        {
            return MotorMove(nodeId, distance);
        }

        /// <summary>
        /// 移动并按距离等待
        /// </summary>
        /// <param name="nodeId"></param>
        /// <param name="distance"></param>
        /// <param name="Speed"></param>
        /// <returns></returns>
        public bool Move(byte nodeId, long distance, double Speed)
        {
            MotorMove(nodeId, distance);
            // Integer division drops the remainder, so 39999 counts as 1.
            long steps = Math.Abs(distance) / 20000L;
            Thread.Sleep((int)(steps * 300L * Speed + 500d));
            return true;
        }
    }
}

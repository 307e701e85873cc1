/*
 * Wraps one static serial port for an RS485 bus. InitPort creates it once at 9600 baud, 8 data
 * bits, one stop bit and no parity. Open switches it to a named port, and SendData writes a
 * command and collects the reply until a terminator arrives or about one second passes. Open and
 * both SendData overloads share one lock, so the bytes of one exchange cannot mix with another's.
 * Sport is null until InitPort runs, so InitPort must come before Open, Close or SendData.
 */
using RJCP.IO.Ports;
using System;
using System.Threading;
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.Common.Logging;

namespace LANVAFEN.Service.ServerClient.RS485
{
    /// <summary>
    /// Rs485通讯
    /// </summary>
    public static class Rs485Client
    {
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(Rs485Client));

        /// <summary>
        /// 串口资源
        /// </summary>
        public static SerialPortStream Sport { get; set; }
        /// <summary>
        /// Taken by Open and both SendData overloads; Close and IsValid do not take it.
        /// </summary>
        private static readonly object SendLocker = new();

        /// <summary>
        /// 延迟
        /// </summary>
        private static int DelayUnit { get; set; }

        /// <summary>
        /// 超时时间配置（ms）
        /// </summary>
        private static int Timeout { get; set; }

        /// <summary>
        /// True only when the port exists and is open; callers check it after Open to learn whether
        /// opening worked.
        /// </summary>
        public static bool IsValid => Sport != null && Sport.IsOpen;

        /// <summary>
        /// 初始化端口
        /// </summary>
        public static void InitPort()
        {
            // The port object is created only on the first call. Later calls keep it with its
            // current name and open state, and only reset the timing values.
            if (Sport == null)
                Sport = new SerialPortStream
                {
                    BaudRate = 9600,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    Parity = Parity.None
                };
            // With Timeout 1000 and DelayUnit 10, the read loops run 1000 / 10 = 100 rounds of a
            // 10 ms sleep, so a reply is awaited for roughly one second.
            DelayUnit = 10;
            Timeout = 1000;
        }

        /// <summary>
        /// 打开指定端口
        /// </summary>
        /// <param name="portName"></param>
        public static bool Open(string portName)
        {
            try
            {
                lock (SendLocker)
                {
                    // An open port is closed before its name is changed.
                    if (Sport.IsOpen)
                        Sport.Close();
                    Sport.PortName = portName;
                    // A failed open is logged here and shows up as a false return from IsOpen
                    // below.
                    try { Sport.Open(); }
                    catch (Exception ex) { logger?.LogError(ex.Message); }
                }
                return Sport.IsOpen;
            }
            catch (UnauthorizedAccessException ex) { logger?.LogError(ex.ToString()); return false; }
            catch (Exception ex) { logger?.LogError(ex.ToString()); return false; }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        public static void Close()
        {
            if (!Sport.IsOpen) return;
            Sport.Close();
        }

        /// <summary>
        /// 输入指令数据发送给COM口，直到接受到lastChar或者超时。
        /// </summary>
        /// <param name="cmdStr">指令</param>
        /// <param name="lastChar">要求的返回字符，请小心使用：输入CR,输出CRLF,换行CR判断可能出问题</param>
        /// <returns>当前已接受到的数据</returns>
        public static string SendData(string cmdStr, char lastChar)
        {
            // With the port closed, nothing is sent and the empty string is returned, the same
            // result as a timeout.
            if (Sport.IsOpen.Equals(false)) return string.Empty;
            lock (SendLocker)
                while (true)
                {
                    // An exception is logged and gives an empty reply, which callers read the same
                    // as a timeout, so a port that keeps failing does not hold the lock.
                    try
                    {
                        string strRe = string.Empty;

                        //检查并清空缓冲区内容
                        Sport.DiscardInBuffer();
                        // Clearing both buffers first keeps stale bytes from an earlier exchange
                        // out of this reply.
                        Sport.DiscardOutBuffer();

                        //发送指令
                        Sport.Write(cmdStr);

                        for (int i = 0; i < Timeout / DelayUnit; i++)
                        {
                            if (Sport.BytesToRead > 0)
                            {
                                // ReadExisting appends everything that has arrived, so the result
                                // can hold bytes past the terminator.
                                strRe += Sport.ReadExisting();//强行读出
                            }

                            // Stops as soon as lastChar appears anywhere in the collected text,
                            // including at the first position.
                            if (strRe.IndexOf(lastChar) != -1)
                            {
                                break;
                            }
                            Thread.Sleep(DelayUnit);
                        }

                        //指令超时
                        if (strRe.Length.Equals(0))
                        {
                            strRe = string.Empty;
                        }
                        return strRe;
                    }
                    catch (UnauthorizedAccessException ex) { logger?.LogError(ex.ToString()); return string.Empty; }
                    catch (Exception ex) { logger?.LogError(ex.ToString()); return string.Empty; }
                }
        }

        /// <summary>
        /// 输入指令数据发送给COM口，直到接受到lastChar或者超时。
        /// </summary>
        /// <param name="cmdStr">指令</param>
        /// <param name="lastStr">要求的返回字符，请小心使用：输入CR,输出CRLF,换行CR判断可能出问题</param>
        /// <returns>当前已接受到的数据</returns>
        public static string SendData(string cmdStr, string lastStr)
        {
            if (!Sport.IsOpen) return string.Empty;
            lock (SendLocker)
                while (true)
                {
                    try
                    {
                        string strRe = string.Empty; //定义回传字符串
                        //清空接收区内容
                        Sport.DiscardInBuffer();//清空的重要性，刚打开的时候可能有一些异常，必须用此方法或者等到串口稳定
                        Sport.DiscardOutBuffer();

                        Sport.Write(cmdStr);   //发送指令        

                        for (int i = 0; i < Timeout / DelayUnit; i++)
                        {
                            if (Sport.BytesToRead > 0)
                            {
                                strRe += Sport.ReadExisting();   //强行读出
                            }
                            // Here the terminator must follow at least one other character. A
                            // reply that begins with lastStr keeps waiting until it appears again
                            // later or the loop ends.
                            if (strRe.IndexOf(lastStr, StringComparison.Ordinal) > 0)
                            {
                                break;
                            }
                            Thread.Sleep(DelayUnit);
                        }

                        //指令超时
                        if (strRe.Length == 0)
                        {
                            strRe = string.Empty;
                        }
                        return strRe;
                    }
                    catch (UnauthorizedAccessException ex) { logger?.LogError(ex.ToString()); return string.Empty; }
                    catch (Exception ex) { logger?.LogError(ex.ToString()); return string.Empty; }
                }
        }
    }
}

/*
 * Modbus ASCII client for one temperature controller on the shared static Rs485Client. Each
 * request is built as hex text: node address, function 03 to read or 06 to write, a four-digit
 * register and a count or value, followed by an LRC; SendCommand then adds the ':' and CRLF
 * framing. Read replies are parsed by dropping the ':' address and function characters and the
 * two-digit byte count, then taking four hex digits per signed 16-bit word. ReadPV, ReadSV,
 * ReadPVnSV and ReadOutput share cached values and last-read timestamps, so a real query happens
 * only once per interval and other calls get the cached value. Temperatures, PB, TiDeft and output
 * are sent and read in tenths.
 */
using System;
using System.Collections.Generic;
using LANVAFEN.Service.Common.Logging;
using Microsoft.Extensions.Logging;
using LANVAFEN.Service.ServerClient.RS485;
using System.Security.Cryptography.X509Certificates;
using LANVAFEN.Service.Common.ReadXML;


namespace LANVAFEN.Service.ServerClient.TempController
{
    /// <summary>
    /// Modbus ASCII协议的温控器通讯实现（RS485）
    /// </summary>
    public abstract class SCLReverse485
    {
        /// <summary>
        /// A single logger for all instances; every exception caught by the read and write methods
        /// is logged here instead of being rethrown.
        /// </summary>
        private static readonly ILogger logger = LogFactory.BuildLogger(typeof(SCLReverse485));
        /// <summary>
        /// 控制器地址
        /// </summary>
        public byte AddrNum { get; set; }

        /// <summary>
        /// Reply being parsed by ReadByte, ReadPV, ReadSV, WriteSV and ReadPVnSV; the parsing
        /// consumes it from the front, and it is emptied before each send.
        /// </summary>
        private string RetrieveDatas { get; set; }

        /// <summary>
        /// Time of the last PV query, compared with IntervalMin to decide whether ReadPV and
        /// ReadPVnSV go to the wire or return CurrTempPv.
        /// </summary>
        private DateTime LastReadPVtime { get; set; }

        private DateTime LastReadSVtime { get; set; }

        private DateTime LastReadOutputTime { get; set; }

        /// <summary>
        /// Last parsed values in degrees (raw register divided by ten), returned while their
        /// timestamp is within the interval.
        /// </summary>
        private double CurrTempPv { get; set; }

        private double CurrTempSv { get; set; }

        private double CurrTempOutput { get; set; }

        /// <summary>
        /// Minimum gap in milliseconds between real PV or SV queries; ReadOutput uses IntervalMin +
        /// 6000, that is 9000 ms.
        /// </summary>
        protected const int IntervalMin = 3000;

        protected SCLReverse485(ReadConfigUtil config)
        {
            // Throws if the config has no "Heat" node ID.
            this.AddrNum = config.ModBusNodeIDs["Heat"];
            RetrieveDatas = "";
            // The timestamps start long past, so the first PV or SV read queries the controller.
            LastReadPVtime = DateTime.MinValue;
            LastReadSVtime = DateTime.MinValue;
            LastReadOutputTime = DateTime.MinValue;
            // Until the first successful read, a cached read returns 0.
            CurrTempPv = 0;
            CurrTempSv = 0;
        }

        protected string SendCommand(string cmd)
        {
            // With no usable port nothing is sent and an empty string comes back, which every
            // caller's IsNullOrEmpty check treats as no reply.
            if (!Rs485Client.IsValid)
                return string.Empty;

            RetrieveDatas = "";
            // Framing example with node 1: the payload "010310000001EB" goes out as
            // ":010310000001EB\r\n".
            string cmdcode = ":" + cmd + "\r\n";

            return Rs485Client.SendData(cmdcode, "\r\n");
        }

        /// <summary>
        /// 读数据内存数据，类型int16
        /// </summary>
        /// <param name="memAddr">地址</param>
        /// <returns>寄存器的值 类型int16</returns>
        protected double ReadByte(string memAddr)
        {
            // -1 signals no usable reply; the PB and TiDeft readers divide it by ten and report
            // -0.1.
            double ret = -1;

            try
            {
                if (Rs485Client.IsValid)
                {
                    // Reading register 4105 on node 1 gives "01031009" followed by the count
                    // "0001".
                    string cmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + memAddr + "0001";
                    cmd += LRC(cmd);
                    RetrieveDatas = SendCommand(cmd);
                    // 13 characters are ':', address, function, byte count, one four-digit word
                    // and the two-digit LRC.
                    if (!string.IsNullOrEmpty(RetrieveDatas) && ( RetrieveDatas.Length >= 13 ))
                    {
                        string header = string.Format(":{0}03", AddrNum.ToString("X").PadLeft(2, '0'));
                        // The parse below removes the first five characters, so it relies on the
                        // reply starting with this header.
                        if (RetrieveDatas.IndexOf(header) >= 0)
                        {
                            //跳过请求字段
                            RetrieveDatas = RetrieveDatas.Remove(0, 5);
                            //数据长度
                            int RetLen = Convert.ToInt16(RetrieveDatas.Substring(0, 2), 16);
                            //跳过数据长度
                            RetrieveDatas = RetrieveDatas.Remove(0, 2);
                            //开始读取数据
                            if (RetrieveDatas.Length >= 4)
                            {
                                // Four hex digits convert as a signed 16-bit value, so "FFCE"
                                // becomes -50 and "00FA" becomes 250.
                                ret = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16);
                                RetrieveDatas = RetrieveDatas.Remove(0, 4);
                            }
                        }
                    }
                    RetrieveDatas = "";
                }
            }
            catch (Exception ex)
            {
                // A malformed hex field or a reply that is too short for Substring lands here, and
                // -1 is returned.
                logger.LogError(ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// 读数据内存数据，类型int16
        /// </summary>
        /// <param name="startpos">开始地址</param>
        /// <param name="length">长度</param>
        /// <returns>寄存器的值 类型int16</returns>
        protected double[] ReadBytes(string startpos, int length)
        {
            // At most six registers are requested; the result array has the capped length, and any
            // entry left unparsed stays 0.
            if (length > 6)
            {
                length = 6;
            }

            double[] ret = new double[length];
            try
            {
                if (Rs485Client.IsValid)
                {
                    //发送内存地址
                    string cmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + startpos + length.ToString("X").PadLeft(4, '0');
                    cmd += LRC(cmd);
                    
                    string retDatas = SendCommand(cmd);
                    // Needs 9 characters of framing (':', address, function, byte count, LRC) plus
                    // four per register, so 33 for six registers.
                    if (!string.IsNullOrEmpty(retDatas) && ( retDatas.Length >= 9 + length * 4 ))
                    {
                        string header = string.Format(":{0}03", AddrNum.ToString("X").PadLeft(2, '0'));
                        if (retDatas.IndexOf(header) >= 0)
                        {
                            //跳过请求字段
                            retDatas = retDatas.Remove(0, 5);
                            //数据长度
                            int retLen = Convert.ToInt16(retDatas.Substring(0, 2), 16);
                            //跳过数据长度
                            retDatas = retDatas.Remove(0, 2);
                            //开始读取数据
                            for (int i = 0; i < length; i++)
                            {
                                // A short reply stops the loop and leaves the remaining entries at
                                // 0.
                                if (retDatas.Length < 4)
                                    break;
                                ret[i] = Convert.ToInt16(retDatas.Substring(0, 4), 16);
                                retDatas = retDatas.Remove(0, 4);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // After an exception the array still holds any words parsed before it.
                logger.LogError(ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// 写数据内存数据，类型int16
        /// </summary>
        /// <param name="startpos">地址</param>
        /// <param name="datas">写入的数据</param>
        /// <returns>写入成功返回true，否则返回false</returns>
        protected bool writeBytes(string startpos, string datas)
        {
            // Single-register write (function 06); datas must already be four hex digits, as the
            // PID and output setters produce.
            bool ret = false;

            try
            {
                if (Rs485Client.IsValid)
                {
                    //发送内存地址
                    string cmd = string.Format("{0}06{1}{2}", AddrNum.ToString("X").PadLeft(2, '0'),startpos, datas);
                    cmd += LRC(cmd);

                    string retData = SendCommand(cmd);
                    // Success means the reply contains the sent payload including its LRC, the
                    // echo a single-register write returns.
                    if (!string.IsNullOrEmpty(retData) && (retData.IndexOf(cmd)>=0))
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
            }
            return ret;
        }

        /// <summary>
        /// 16位CRC校验
        /// </summary>
        /// <param name="buff">待校验数据缓冲区</param>
        /// <param name="startpos">起始位置</param>
        /// <param name="length">长度</param>
        /// <returns>CRC校验结果</returns>
        public static UInt32 CRC16(byte[] buff, int startpos = 0, int length = -1)
        {
            // Modbus CRC-16: starts at 0xFFFF and shifts right, XORing the reflected polynomial
            // 0xA001 whenever the low bit was set.
            UInt32 wCrc = 0xFFFF;
            // Any length below 1 (the default -1 included) or beyond the buffer means the whole
            // buffer.
            if (length < 1 || length > buff.Length)
            {
                length = buff.Length;
            }
            int s = startpos;

            while (length > 0)
            {
                wCrc ^= buff[s++];
                for (int i = 0; i < 8; i++)
                {
                    if ((wCrc & 1) != 0)
                        wCrc = (wCrc >> 1) ^ 0xA001;
                    else
                        wCrc = wCrc >> 1;
                }
                length--;
            }
            return wCrc;
        }

        /// <summary>
        /// LRC校验
        /// </summary>
        /// <param name="auchMsg">待校验数据缓冲区</param>
        /// <returns>LRC校验结果</returns>
        public static byte LRC(byte[] auchMsg)
        {
            // Bytes are summed modulo 256 and the sum is negated, so message plus LRC sums to
            // zero; 01 03 10 00 00 01 sums to 0x15 and gives 0xEB.
            byte uchLRC = 0;
            foreach(byte b in auchMsg)
            {
                uchLRC = (byte)(uchLRC + b);
            }
            return (byte)((uchLRC ^ 0xFF) + 1);
        }

        /// <summary>
        /// LRC校验
        /// </summary>
        public static string LRC(string auchMsg)
        {
            // Works on hex text two characters at a time; the extra i++ in the body makes each
            // pass advance by one byte.
            int uchLRC = 0;
            for(int i = 0; i < auchMsg.Length; i++)
            {
                string hexstring = auchMsg.Substring(i, 2);
                uchLRC += Convert.ToInt32(hexstring, 16);
                i++;
            }
            // Only the low byte survives the cast, and that is the negated sum: "010310090001"
            // sums to 0x1E and gives 0xE2.
            byte ret = (byte)((uchLRC ^ 0xFF) + 1);
            // Padding keeps two digits, so 0x05 becomes "05" rather than "5".
            return ret.ToString("X").PadLeft(2,'0');
        }

        #region 扩展函数
        /// <summary>
        /// PID参数 PB值读取 4105
        /// </summary>
        /// <returns></returns>
        public double ReadPidPb()
        {
            int MemAddr = 4105;
            // 4105 is sent as "1009"; a raw 125 is returned as 12.5.
            return ReadByte(MemAddr.ToString("X").PadLeft(4, '0')) / 10;
        }

        /// <summary>
        /// PID参数 Ti值读取 4106
        /// </summary>
        /// <returns></returns>
        public int ReadPidTi()
        {
            int MemAddr = 4106;
            // Returned unscaled; a failed read yields -1.
            return (int)ReadByte(MemAddr.ToString("X").PadLeft(4, '0'));
        }

        /// <summary>
        /// PID参数 Td值读 4107
        /// </summary>
        /// <returns></returns>
        public int ReadPidTd()
        {
            int MemAddr = 4107;
            return (int)ReadByte(MemAddr.ToString("X").PadLeft(4, '0'));
        }

        /// <summary>
        /// PID参数 TiDeft值读取 4108
        /// </summary>
        /// <returns></returns>
        public double ReadPidTiDeft()
        {
            int MemAddr = 4108;
            return ReadByte(MemAddr.ToString("X").PadLeft(4, '0')) / 10;
        }

        /// <summary>
        /// PID参数 PB值设置 4105
        /// </summary>
        /// <param name="newval"></param>
        public bool WritePidPb(double newval)
        {
            int MemAddr = 4105;
            // The value is scaled by ten and truncated: 12.57 becomes 125, sent as "007D".
            return writeBytes(MemAddr.ToString("X").PadLeft(4, '0'), ((int)(newval*10)).ToString("X").PadLeft(4, '0'));
        }

        /// <summary>
        /// PID参数 Ti值设置 4106
        /// </summary>
        /// <param name="newval"></param>
        public bool WritePidTi(int newval)
        {
            int MemAddr = 4106;
            // Sent as an unscaled integer in four hex digits, e.g. 30 becomes "001E".
            return writeBytes(MemAddr.ToString("X").PadLeft(4, '0'), newval.ToString("X").PadLeft(4, '0'));
        }

        /// <summary>
        /// PID参数 Td值 4107
        /// </summary>
        /// <param name="newval"></param>
        public bool WritePidTd(int newval)
        {
            int MemAddr = 4107;
            return writeBytes(MemAddr.ToString("X").PadLeft(4, '0'), newval.ToString("X").PadLeft(4, '0'));
        }

        /// <summary>
        /// PID参数 TiDeft值 4108
        /// </summary>
        /// <param name="newval"></param>
        public bool WritePidTiDeft(double newval)
        {
            int MemAddr = 4108;
            return writeBytes(MemAddr.ToString("X").PadLeft(4, '0'), ((int)(newval * 10)).ToString("X").PadLeft(4, '0'));
        }
        /// <summary>
        /// 读取PID参数
        /// </summary>
        /// <param name="pb">输出比例带</param>
        /// <param name="ti">积分时间常数</param>
        /// <param name="td">微分时间常数</param>
        /// <param name="tideft">微分系数</param>
        public void ReadPid(ref double pb, ref int ti, ref int td, ref double tideft)
        {
            // Four separate transactions; each one that fails independently leaves -1, or -0.1 for
            // the scaled values.
            pb = ReadPidPb();
            ti = ReadPidTi();
            td = ReadPidTd();
            tideft = ReadPidTiDeft();
        }

        /// <summary>
        /// 设置PID参数
        /// </summary>
        /// <param name="pb">输出比例带</param>
        /// <param name="ti">积分时间常数</param>
        /// <param name="td">微分时间常数</param>
        /// <param name="tideft">微分系数</param>
        public bool WritePid(double pb, int ti, int td, double tideft)
        {
            // Because && short-circuits, the first failed write stops the rest, in the order PB,
            // Ti, Td, TiDeft.
            bool retval = true;
            retval = retval && WritePidPb(pb);
            retval = retval && WritePidTi(ti);
            retval = retval && WritePidTd(td);
            retval = retval && WritePidTiDeft(tideft);
            return retval;
        }

        /// <summary>
        /// 读取控制器测量值
        /// </summary>
        /// <returns>测量值</returns>
        public double ReadPV()
        {
            // Within 3000 ms of the last attempt the cached value is returned without touching the
            // port.
            if (DateTime.Now.Subtract(LastReadPVtime).TotalMilliseconds < IntervalMin)
            {
                return CurrTempPv;
            }
            else
            {
                // The timestamp moves before the query, so a failed or skipped query also holds
                // off retries for the interval and the old value is returned.
                LastReadPVtime = DateTime.Now;
                try
                {
                    if (Rs485Client.IsValid)
                    {

                        DateTime dtstart = DateTime.Now;
                        string memAddr = "1000";
                        string cmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + memAddr + "0001";
                        cmd += LRC(cmd);
                        RetrieveDatas = SendCommand(cmd);
                        // 15 characters is the 13-character single-word frame plus the trailing
                        // CRLF; the byte count is skipped rather than checked.
                        if (!string.IsNullOrEmpty(RetrieveDatas) && (RetrieveDatas.Length >= 15))
                        {
                            string header = string.Format(":{0}03", AddrNum.ToString("X").PadLeft(2, '0'));
                            if (RetrieveDatas.IndexOf(header) >= 0)
                            {
                                //跳过请求字段
                                RetrieveDatas = RetrieveDatas.Remove(0, 5);

                                //跳过数据长度
                                RetrieveDatas = RetrieveDatas.Remove(0, 2);
                                //开始读取pv数据
                                if (RetrieveDatas.Length >= 4)
                                {
                                    // Tenths to degrees: raw 250 becomes 25.0, and "FFCE" becomes
                                    // -5.0.
                                    CurrTempPv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10d;
                                    RetrieveDatas = RetrieveDatas.Remove(0, 4);
                                }
                            }
                        }
                        RetrieveDatas = "";

                        // Logs how many milliseconds each real PV query took.
                        logger.LogInformation("dtc start query pv = " + DateTime.Now.Subtract(dtstart).TotalMilliseconds.ToString());
                        
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex.ToString());
                }
            }
            return CurrTempPv;
        }

        /// <summary>
        /// 读取加热设置值
        /// </summary>
        /// <returns></returns>
        public double ReadSV()
        {
            if (DateTime.Now.Subtract(LastReadSVtime).TotalMilliseconds < IntervalMin)
            {
                return CurrTempSv;
            }
            else
            {
                // Same caching as ReadPV: the timestamp updates before the query, so failures
                // still wait out the interval.
                LastReadSVtime = DateTime.Now;
                try
                {
                    if (Rs485Client.IsValid)
                    {
                        //发送内存地址
                        string memAddr = "1001";
                        string cmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + memAddr + "0001";
                        cmd += LRC(cmd);
                        RetrieveDatas = SendCommand(cmd);
                        if (!string.IsNullOrEmpty(RetrieveDatas) && (RetrieveDatas.Length >= 15))
                        {
                            string header = string.Format(":{0}03", AddrNum.ToString("X").PadLeft(2, '0'));
                            if (RetrieveDatas.IndexOf(header) >= 0)
                            {
                                //跳过请求字段
                                RetrieveDatas = RetrieveDatas.Remove(0, 5);
                              
                                //跳过数据长度
                                RetrieveDatas = RetrieveDatas.Remove(0, 2);
                                //开始读取sv数据
                                if (RetrieveDatas.Length >= 4)
                                {
                                    // Parsed in tenths, like PV.
                                    CurrTempSv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10d;
                                    RetrieveDatas = RetrieveDatas.Remove(0, 4);
                                }
                            }
                        }
                        RetrieveDatas = "";
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex.ToString());
                }
            }
            return CurrTempSv;
        }

        /// <summary>
        /// 写加热设置值
        /// </summary>
        /// <returns>修改成功返回true，否则返回false</returns>
        public bool WriteSV(double tempVal)
        {
            bool retval = false;
            try
            {
                if (Rs485Client.IsValid)
                {
                    //06 1001 值

                    string memAddr = "1001";
                    // Tenths: 80.5 becomes 805, "0325".
                    string value = ((int)(tempVal * 10)).ToString("X").PadLeft(4, '0');
                    // A negative value formats as eight hex digits, e.g. -5.0 gives "FFFFFFCE",
                    // and keeping the last four gives "FFCE", its 16-bit form.
                    if (value.Length > 4)
                    {
                        //高字节丢弃
                        value = value.Substring(value.Length - 4, 4);
                    }
                    
                    string cmd = string.Format("{0}06{1}{2}", AddrNum.ToString("X").PadLeft(2, '0'), memAddr, value);
                    cmd += LRC(cmd);
                    RetrieveDatas = SendCommand(cmd);
                    if (!string.IsNullOrEmpty(RetrieveDatas) && ( RetrieveDatas.Length > 0 ))
                    {
                        // Unlike writeBytes, this needs the reply to be exactly the framed
                        // request. CurrTempSv and LastReadSVtime are not touched here, so ReadSV
                        // can return the previous value until its interval passes.
                        if (RetrieveDatas == string.Format(":{0}\r\n", cmd))
                        {
                            retval = true;
                        }
                    }
                    RetrieveDatas = "";
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
            }
            return retval;
        }

        /// <summary>
        /// 读取测量值和加热设置值
        /// </summary>
        /// <param name="pv"></param>
        /// <param name="sv"></param>
        public void ReadPVnSV(ref double pv, ref double sv)
        {
            DateTime dtstart = DateTime.Now;

            // The cache is used only when PV and SV are both fresh; otherwise a single
            // two-register read from 1000 refreshes both.
            if (DateTime.Now.Subtract(LastReadPVtime).TotalMilliseconds < IntervalMin && DateTime.Now.Subtract(LastReadSVtime).TotalMilliseconds < IntervalMin)
            {
                pv = CurrTempPv;
                sv = CurrTempSv;
            }
            else
            {
                try
                {
                    if (Rs485Client.IsValid)
                    {
                        //发送内存地址
                        string memAddr = "1000";
                        string cmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + memAddr + "0002";
                        cmd += LRC(cmd);
                        RetrieveDatas = SendCommand(cmd);
                        // 17 characters are ':', address, function, byte count, two four-digit
                        // words and the LRC.
                        if (!string.IsNullOrEmpty(RetrieveDatas) && ( RetrieveDatas.Length >= 17 ))
                        {
                            string header = string.Format(":{0}03", AddrNum.ToString("X").PadLeft(2, '0'));
                            if (RetrieveDatas.IndexOf(header) >= 0)
                            {
                                //跳过请求字段
                                RetrieveDatas = RetrieveDatas.Remove(0, 5);
                                
                                //跳过数据长度
                                RetrieveDatas = RetrieveDatas.Remove(0, 2);
                                //开始读取pv、sv数据
                                if (RetrieveDatas.Length >= 4)
                                {
                                    // PV comes from the first word and SV from the second, both in
                                    // tenths.
                                    CurrTempPv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10d;
                                    RetrieveDatas = RetrieveDatas.Remove(0, 4);
                                }
                                if (RetrieveDatas.Length >= 4)
                                {
                                    CurrTempSv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10d;
                                    RetrieveDatas = RetrieveDatas.Remove(0, 4);
                                }
                            }
                        }
                        RetrieveDatas = "";
                    }

                    // Reached whether or not a reply was parsed, including when the port is not
                    // usable, so stale values are returned and both timestamps restart the
                    // interval.
                    pv = CurrTempPv;
                    sv = CurrTempSv;
                    LastReadSVtime = dtstart = DateTime.Now;
                    LastReadPVtime = dtstart;
                }
                catch (UnauthorizedAccessException uaex)
                {
                    logger.LogError(uaex.ToString());
                    pv = CurrTempPv;
                    sv = CurrTempSv;
                    LastReadSVtime = dtstart = DateTime.Now;
                    LastReadPVtime = dtstart;
                }
                catch(Exception ex)
                {
                    logger.LogError(ex.ToString());
                    pv = CurrTempPv;
                    sv = CurrTempSv;
                    LastReadSVtime = dtstart = DateTime.Now;
                    LastReadPVtime = dtstart;
                }
                
            }
        }
        /// <summary>
        /// 读取输出占空比
        /// </summary>
        /// <returns></returns>
        public double ReadOutput()
        {
            int MemAddr = 0;
            // The output cache lasts 9000 ms, longer than the PV and SV interval.
            if (DateTime.Now.Subtract(LastReadOutputTime).TotalMilliseconds < (IntervalMin+6000))
            {
                return CurrTempOutput;
            }
            else
            {
                // Updated before the read, so a failed read is cached for the full 9000 ms.
                LastReadOutputTime = DateTime.Now;
                MemAddr = 4114;
                // Stored in tenths, as WriteOutput writes it. A failed read caches -0.1.
                CurrTempOutput = ReadByte(MemAddr.ToString("X").PadLeft(4, '0')) / 10d;
            }
            return CurrTempOutput;
        }

        /// <summary>
        /// 设置输出占空比
        /// </summary>
        public bool WriteOutput(double newVal)
        {
            int MemAddr = 4114;
            // Scaled to tenths without trimming to four digits, unlike WriteSV, so 45.5 is sent as
            // "01C7".
            string value = ((int)(newVal * 10)).ToString("X").PadLeft(4, '0');
            return writeBytes(MemAddr.ToString("X").PadLeft(4, '0'), value);
        }
        #endregion
    }
}

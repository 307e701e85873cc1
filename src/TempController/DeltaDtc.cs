/*
 * Talks to a temperature controller over the shared RS-485 bus with Modbus ASCII frames. Each
 * request is the address, function code 03 (read) or 06 (write), the register and the data in hex,
 * followed by an LRC, and it is sent as ":...\r\n". Readers parse the reply's data words as signed
 * 16-bit values, and temperatures, output and two PID values are scaled in tenths. PV, SV and
 * output readings are cached with their read time, so repeated calls within a few seconds skip the
 * bus.
 */
using Microsoft.Extensions.Logging;
using System;
using LANVAFEN.Service.Common.ReadXML;
using LANVAFEN.Service.ServerClient.Interface;
using LANVAFEN.Service.ServerClient.RS485;
using LogFactory = LANVAFEN.Service.Common.Logging.LogFactory;

namespace LANVAFEN.Service.ServerClient.TempController
{
    /// <summary>
    /// 台达温控器
    /// </summary>
    public abstract class DeltaDtc
    {
        static readonly ILogger logger = LogFactory.BuildLogger(typeof(DeltaDtc));
        /// <summary>
        /// Cache window in ms for ReadPV, ReadSV and ReadPVnSV: a call within 3000 ms of the last
        /// stamped read returns the cached value. ReadOutput uses its own 9000 ms window.
        /// </summary>
        protected const int IntervalMin = 3000;

        protected DeltaDtc(ReadConfigUtil config)
        {
            // The node address comes from the "Heat" entry in the config, and throws if the entry
            // is missing.
            AddrNum = config.ModBusNodeIDs["Heat"];
            RetrieveDatas = "";
            // The read times start long past, so the first PV, SV and output reads query the
            // controller.
            LastReadPVtime = DateTime.MinValue;
            LastReadSVtime = DateTime.MinValue;
            LastReadOutputTime = DateTime.MinValue;
            // CurrTempOutput is not set here and starts at 0.
            CurrTempPv = 0;
            CurrTempSv = 0;
        }

        /// <summary>
        /// 通讯地址
        /// </summary>
        public byte AddrNum { get; set; }

        /// <summary>
        /// 串口接收的数据
        /// </summary>
        private string RetrieveDatas { get; set; }
        /// <summary>
        /// 上一次读到PV值时间
        /// </summary>
        private DateTime LastReadPVtime { get; set; }
        /// <summary>
        /// 上一次读到SV值时间
        /// </summary>
        private DateTime LastReadSVtime { get; set; }
        /// <summary>
        /// 上一次读到Output值时间
        /// </summary>
        private DateTime LastReadOutputTime { get; set; }
        /// <summary>
        /// 上一次读到PV值
        /// </summary>
        private double CurrTempPv { get; set; }
        /// <summary>
        /// 上一次读到SV值
        /// </summary>
        private double CurrTempSv { get; set; }
        /// <summary>
        /// 上一次读到Ouput值
        /// </summary>
        private double CurrTempOutput { get; set; }

        /// <summary>
        /// 发送指令
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        protected string SendCommand(string cmd)
        {
            //端口被占用，返回
            if (!Rs485Client.IsValid) return string.Empty;

            RetrieveDatas = "";
            // Example: cmd "010310000001EB" goes out as ":010310000001EB\r\n", and the reply is
            // read up to its own "\r\n".
            string sCmdString = ":" + cmd + "\r\n";
            return Rs485Client.SendData(sCmdString, "\r\n");
        }

        /// <summary>
        /// 读
        /// </summary>
        /// <param name="memAddr">地址</param>
        /// <returns>成功：数据，失败：-1</returns>
        protected double ReadByte(string memAddr)
        {
            // -1 is returned when the port is unusable, the reply is short or lacks this address,
            // or parsing throws.
            double val = -1;
            try
            {
                //端口被占用，返回
                if (Rs485Client.IsValid)
                {
                    // Reads one register: AddrNum 1 and memAddr "1009" give "010310090001".
                    string strCmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + memAddr + "0001";

                    // The LRC of 01+03+10+09+00+01 = 0x1E is 0xE2, so the frame body is
                    // "010310090001E2".
                    strCmd = strCmd + LRC(strCmd);
                    RetrieveDatas = SendCommand(strCmd);

                    //frame can be 17, 15, or 13 bytes
                    if (string.IsNullOrEmpty(RetrieveDatas) || RetrieveDatas.Length < 13) return val;

                    // IndexOf only checks that ":" plus the address plus "03" occurs in the reply.
                    string flag = $":{AddrNum.ToString("X").PadLeft(2, '0')}03";
                    if (RetrieveDatas.IndexOf(flag) < 0) return val;

                    // Drops the first five characters: the colon, the two address digits and the
                    // two function digits.
                    RetrieveDatas = RetrieveDatas.Remove(0, 5);
                    // The byte count is 02 for one register; the parse below checks the remaining
                    // length rather than this value.
                    short bytecount = Convert.ToInt16(RetrieveDatas.Substring(0, 2), 16);
                    RetrieveDatas = RetrieveDatas.Remove(0, 2);

                    if (RetrieveDatas.Length < 4) return val;
                    // Parsed as signed 16-bit, so "00FA" gives 250 and "FF9C" gives -100.
                    val = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16);
                    RetrieveDatas = RetrieveDatas.Remove(0, 4);

                    RetrieveDatas = "";

                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, and val is -1 unless it had already been
                // parsed.
                logger.LogError(ex.ToString());
            }
            return val;
        }

        /// <summary>
        /// 读多个寄存器
        /// </summary>
        /// <param name="startpos">起始位置地址</param>
        /// <param name="length">字节数</param>
        /// <returns></returns>
        protected double[] ReadBytes(string startpos, int length)
        {
            // At most six registers are requested and returned; a larger length is cut to 6.
            if (length > 6)
            {
                length = 6;
            }

            // Elements that are never parsed stay 0, so on any failure the whole array is zeros.
            double[] val = new double[length];

            try
            {
                //端口被占用，返回
                if (Rs485Client.IsValid)
                {
                    // Example: AddrNum 1, startpos "1000" and length 2 give "010310000002", with
                    // the register count as four hex digits.
                    string strCmd = AddrNum.ToString("X").PadLeft(2, '0') + "03" + startpos + length.ToString("X").PadLeft(4, '0');

                    strCmd = strCmd + LRC(strCmd);
                    // This local hides the RetrieveDatas property, which SendCommand has just
                    // emptied and which stays empty.
                    string RetrieveDatas = SendCommand(strCmd);

                    //frame can be 17, 15, or 13 bytes
                    if (string.IsNullOrEmpty(RetrieveDatas) || RetrieveDatas.Length < (9 + length * 4)) return val;

                    string flag = $":{AddrNum.ToString("X").PadLeft(2, '0')}03";
                    if (RetrieveDatas.IndexOf(flag) < 0) return val;

                    // The length check needs 9 characters of framing (colon, address, function,
                    // byte count, LRC) plus four hex digits per register. The colon, address and
                    // function are dropped here and the byte count next, so the data words follow
                    // in order.
                    RetrieveDatas = RetrieveDatas.Remove(0, 5);
                    short bytecount = Convert.ToInt16(RetrieveDatas.Substring(0, 2), 16);
                    RetrieveDatas = RetrieveDatas.Remove(0, 2);

                    // Stops early if the reply runs out, leaving the remaining elements at 0.
                    for (int i = 0; i < length; i++)
                    {
                        if (RetrieveDatas.Length < 4) break;
                        // Each word is signed 16-bit, as in ReadByte.
                        val[i] = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16);
                        RetrieveDatas = RetrieveDatas.Remove(0, 4);
                    }


                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
            }
            return val;
        }

        /// <summary>
        /// 写Bytes
        /// </summary>
        /// <param name="startpos">地址</param>
        /// <param name="datas">数据，4字节,2字节</param>
        protected bool writeBytes(string startpos, string datas)
        {
            // Stays false unless the controller's reply contains the sent frame.
            bool isSuccess = false;

            try
            {
                //端口被占用，返回
                if (Rs485Client.IsValid)
                {
                    // Function 06 writes one register: AddrNum 1, startpos "1009" and datas "007D"
                    // give "01061009007D".
                    string strCmd = string.Format("{0}06{1}{2}", AddrNum.ToString("X").PadLeft(2, '0'), startpos, datas);
                    // With its LRC this becomes "01061009007D63".
                    strCmd = strCmd + LRC(strCmd);
                    string RetrieveDatas = SendCommand(strCmd);


                    //frame can be 17, 15, or 13 bytes
                    if (string.IsNullOrEmpty(RetrieveDatas)) return false;

                    //下位机返回相同,返回成功
                    if (RetrieveDatas.IndexOf(strCmd) >= 0)
                    {
                        // A Modbus single-register write is answered by an echo of the request, so
                        // finding the sent frame, LRC included, in the reply counts as success.
                        isSuccess = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false.
                logger.LogError(ex.ToString());
            }
            return isSuccess;
        }

        #region CRC16 Cyclical Redundancy Checking (CRC) 指令码
        /// <summary>
        /// CRC16 Cyclical Redundancy Checking (CRC)
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="startpos"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static uint CRC16(byte[] buff, int startpos = 0, int length = -1)
        {
            // Modbus CRC-16: it starts at 0xFFFF, each byte is XORed into the low bits, and then
            // eight right shifts follow, with 0xA001 XORed in whenever the bit shifted out is 1.
            uint crc = 0xFFFF; /* CRC内容 */
            // A length below 1 or above the buffer size means the whole buffer length, counted
            // from startpos.
            if (length < 1 || length > buff.Length)
            {
                length = buff.Length;
            }
            int p = startpos;
            while (length > 0) /* Pass through message buffer */
            {
                crc ^= buff[p++]; /* BYTE之间异或 */
                for (int j = 0; j < 8; j++)        /* 一个BYTE中8个BIT分配左移、异或 */
                {
                    if ((crc & 0x0001) != 0) crc = (crc >> 1) ^ 0xA001; else crc >>= 1;
                }

                length--;
            }

            // Only the low 16 bits are ever set.
            return crc;
        }
        /// <summary>
        /// LRC 公式：1+FF-(DATA BYTE1+DATA BYTE2+…+DATA BYTE n) 
        /// </summary>
        /// <param name="auchMsg"></param>
        /// <returns></returns>
        public static byte LRC(byte[] auchMsg)
        {
            // Byte addition wraps modulo 256, so the sum is the low byte of the total.
            byte CY_LRC = 0x00;
            foreach (var byBuffer in auchMsg)
            {
                CY_LRC += byBuffer;
            }

            // Two's complement of the sum: bytes 01 and 03 sum to 04, and (04 ^ FF) + 1 = FC. A
            // sum of 00 gives 0x100, which the byte cast turns into 00.
            return (byte)((CY_LRC ^ 0xFF) + 1);
        }
        /// <summary>
        /// LRC 公式：1+FF-(DATA BYTE1+DATA BYTE2+…+DATA BYTE n) 
        /// </summary>
        /// <param name="auchMsg">ASCII码</param>
        /// <returns>Byte.ToString("X")</returns>
        public static string LRC(string auchMsg)
        {
            // The input is hex text with two digits per byte and no colon; its length must be
            // even, or the last Substring throws.
            int CY_LRC = 0x00;
            for (int i = 0; i < auchMsg.Length; i++)
            {
                string s1 = auchMsg.Substring(i, 2);
                //ASCII转16进制
                CY_LRC += Convert.ToInt32(s1, 16);
                // Steps over the pair's second digit.
                i++;
            }

            // Only the low byte survives the cast, giving the negated sum modulo 256. Example:
            // "010310000001" sums to 0x15, and (0x15 ^ 0xFF) + 1 = 0xEB.
            byte val = (byte)((CY_LRC ^ 0xFF) + 1);

            // Always two uppercase hex digits; for example 0x0A becomes "0A".
            return val.ToString("X").PadLeft(2, '0');
        }
        #endregion

        #region Pid设定

        #region Pid设定--获取
        /// <summary>
        /// 获取Pid中Pb值
        /// </summary>
        /// <returns></returns>
        public double ReadPidPb()
        {
            int pos = 0x1009;
            // The register holds tenths: a raw 125 reads as 12.5, and a failed read gives -0.1.
            return ReadByte(pos.ToString("X").PadLeft(4, '0')) / 10.00;
        }
        /// <summary>
        /// 获取Pid中Ti值
        /// </summary>
        /// <returns></returns>
        public int ReadPidTi()
        {
            int pos = 0x100A;
            // Ti and Td are whole numbers, and a failed read gives -1.
            return (int)ReadByte(pos.ToString("X").PadLeft(4, '0'));
        }
        /// <summary>
        /// 获取Pid中Td值
        /// </summary>
        /// <returns></returns>
        public int ReadPidTd()
        {
            int pos = 0x100B;
            return (int)ReadByte(pos.ToString("X").PadLeft(4, '0'));
        }
        /// <summary>
        /// 获取Pid中Tideft值,自动pid,PID偏移
        /// </summary>
        /// <returns></returns>
        public double ReadPidTiDeft()
        {
            int pos = 0x100C;//自动调谐调,PID偏移
            // Scaled in tenths, like Pb.
            return ReadByte(pos.ToString("X").PadLeft(4, '0')) / 10.00;
        }
        #endregion

        #region Pid设定--写入
        /// <summary>
        /// 写入Pid中Pb值
        /// </summary>
        /// <returns></returns>
        public bool WritePidPb(double newval)
        {
            int pos = 0x1009;
            // newval is multiplied by 10 and truncated: 12.5 becomes 125, which is sent as "007D".
            return writeBytes(pos.ToString("X").PadLeft(4, '0'), ((int)(newval * 10.00)).ToString("X").PadLeft(4, '0'));
        }
        /// <summary>
        /// 写入Pid中Ti值
        /// </summary>
        /// <returns></returns>
        public bool WritePidTi(int newval)
        {
            int pos = 0x100A;
            // Sent unscaled as four hex digits: 240 becomes "00F0".
            return writeBytes(pos.ToString("X").PadLeft(4, '0'), newval.ToString("X").PadLeft(4, '0'));
        }
        /// <summary>
        /// 写入Pid中Td值
        /// </summary>
        /// <returns></returns>
        public bool WritePidTd(int newval)
        {
            int pos = 0x100B;
            return writeBytes(pos.ToString("X").PadLeft(4, '0'), newval.ToString("X").PadLeft(4, '0'));
        }
        /// <summary>
        /// 写入Pid中Tideft值
        /// </summary>
        /// <returns></returns>
        public bool WritePidTiDeft(double newval)
        {
            int pos = 0x100C;
            return writeBytes(pos.ToString("X").PadLeft(4, '0'), ((int)(newval * 10.00)).ToString("X").PadLeft(4, '0'));
        }
        #endregion

        #region Pid设定---读取和写入
        /// <summary>
        /// 读取Pid
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="ti"></param>
        /// <param name="td"></param>
        /// <param name="tideft"></param>
        public void ReadPid(ref double pb, ref int ti, ref int td, ref double tideft)
        {
            // Four separate requests in this order; a failed one yields its failure value (-0.1 or
            // -1) and the rest still run.
            pb = ReadPidPb();
            ti = ReadPidTi();
            td = ReadPidTd();
            tideft = ReadPidTiDeft();
        }
        /// <summary>
        /// 写入Pid
        /// </summary>
        /// <param name="pb"></param>
        /// <param name="ti"></param>
        /// <param name="td"></param>
        /// <param name="tideft"></param>
        /// <returns></returns>
        public bool WritePid(double pb, int ti, int td, double tideft)
        {
            bool flag = true;
            // && stops at the first failed write, so later registers are left untouched while
            // earlier ones keep their new values.
            flag = flag && WritePidPb(pb);
            flag = flag && WritePidTi(ti);
            flag = flag && WritePidTd(td);
            flag = flag && WritePidTiDeft(tideft);
            return flag;
        }
        #endregion

        #region  读温度PV
        /// <summary>
        /// 读温度PV
        /// </summary>
        /// <returns></returns>
        public double ReadPV()
        {
            #region 短时间多次查询，存在缓存数据
            // Within 3000 ms of the last attempt, the cached value is returned without a request.
            if (DateTime.Now.Subtract(LastReadPVtime).TotalMilliseconds < IntervalMin)
            {
                return CurrTempPv;
            }
            // The time is stamped before querying, so a failed query also holds off retries for
            // 3000 ms, and the old value is returned meanwhile.
            LastReadPVtime = DateTime.Now;
            #endregion
            try
            {
                //端口被占用，返回
                if (Rs485Client.IsValid)
                {
                    // Start time for the duration logged below.
                    var tim = DateTime.Now;

                    int TempPV = 0x1000;
                    string strTempPV = TempPV.ToString("X").PadLeft(4, '0');

                    // Reads one register at 0x1000: AddrNum 1 gives "010310000001", followed by
                    // the LRC "EB".
                    string strCmd = string.Format("{0}03{1}0001", AddrNum.ToString("X").PadLeft(2, '0'), strTempPV);
                    strCmd = strCmd + LRC(strCmd);
                    RetrieveDatas = SendCommand(strCmd);
                    //frame can be 17, 15, or 13 bytes
                    if (!string.IsNullOrEmpty(RetrieveDatas) && RetrieveDatas.Length >= 15)
                    {
                        // Without this marker nothing is parsed, and CurrTempPv keeps its old
                        // value.
                        string flag = $":{AddrNum.ToString("X").PadLeft(2, '0')}03";
                        if (RetrieveDatas.IndexOf(flag) >= 0)
                        {
                            // Removes the colon, address and function code, then the two-digit
                            // byte count, so the data word comes first.
                            RetrieveDatas = RetrieveDatas.Remove(0, 5);
                            RetrieveDatas = RetrieveDatas.Remove(0, 2);

                            if (RetrieveDatas.Length >= 4)
                            {
                                // Signed tenths: "00FA" is 25.0 and "FF9C" is -10.0.
                                CurrTempPv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10.00;
                                RetrieveDatas = RetrieveDatas.Remove(0, 4);
                            }
                        }
                    }

                    // The reply is cleared whether or not it parsed.
                    RetrieveDatas = "";
                    logger.LogInformation("dtc start query pv = " + DateTime.Now.Subtract(tim).TotalMilliseconds);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
            }
            return CurrTempPv;
        }
        #endregion

        #region 读取/设置温度SV
        /// <summary>
        /// 读温度SV
        /// </summary>
        /// <returns></returns>
        public double ReadSV()
        {
            #region 短时间多次查询，存在缓存数据
            // Same 3000 ms cache as ReadPV, with the time also stamped before the query.
            if (DateTime.Now.Subtract(LastReadSVtime).TotalMilliseconds < IntervalMin)
            {
                return CurrTempSv;
            }
            LastReadSVtime = DateTime.Now;
            #endregion

            try
            {
                //端口被占用，返回
                if (Rs485Client.IsValid)
                {
                    int TempSV = 0x1001;
                    string strTempSV = TempSV.ToString("X").PadLeft(4, '0');

                    string strCmd = string.Format("{0}03{1}0001", AddrNum.ToString("X").PadLeft(2, '0'), strTempSV);
                    strCmd = strCmd + LRC(strCmd);
                    RetrieveDatas = SendCommand(strCmd);
                    //frame can be 17, 15, or 13 bytes
                    if (string.IsNullOrEmpty(RetrieveDatas) || RetrieveDatas.Length < 15) return CurrTempSv;
                    // Each early return gives the previous CurrTempSv and leaves RetrieveDatas as
                    // received until the next SendCommand clears it.
                    string flag = $":{AddrNum.ToString("X").PadLeft(2, '0')}03";
                    if (RetrieveDatas.IndexOf(flag) < 0) return CurrTempSv;

                    RetrieveDatas = RetrieveDatas.Remove(0, 5);
                    RetrieveDatas = RetrieveDatas.Remove(0, 2);

                    if (RetrieveDatas.Length < 4) return CurrTempSv;
                    // Example: "0190" is 400, read as 40.0.
                    CurrTempSv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10.00;
                    RetrieveDatas = RetrieveDatas.Remove(0, 4);

                    RetrieveDatas = "";
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
            }
            return CurrTempSv;
        }

        /// <summary>
        /// 设温度SV
        /// </summary>
        /// <param name="tempVal"></param>
        /// <returns></returns>
        public bool WriteSV(double tempVal)
        {
            // WriteSV does not touch CurrTempSv or LastReadSVtime, so ReadSV within its 3000 ms
            // window still returns the earlier value.
            bool isOk = false;

            try
            {
                //端口被占用，返回
                if (Rs485Client.IsValid)
                {
                    int TempSV = 0x1001;
                    string strTempSV = TempSV.ToString("X").PadLeft(4, '0');
                    // Scaled to tenths and truncated: 40.0 gives 400, "0190".
                    string value = ((int)(tempVal * 10)).ToString("X").PadLeft(4, '0');
                    if (value.Length > 4)
                    {
                        // Negative values print as eight hex digits and are cut to the last four:
                        // -5.0 gives -50, "FFFFFFCE", sent as "FFCE", which reads back as -50.
                        // Values above 0xFFFF lose their high digits the same way.
                        value = value.Substring(value.Length - 4, 4);
                    }
                    // Function 06 write to register 0x1001.
                    string strCmd = string.Format("{0}06{1}{2}", AddrNum.ToString("X").PadLeft(2, '0'), strTempSV, value);
                    strCmd = strCmd + LRC(strCmd);//校验
                    RetrieveDatas = SendCommand(strCmd);
                    //frame can be 17, 15, or 13 bytes
                    if (!string.IsNullOrEmpty(RetrieveDatas) && RetrieveDatas.Length > 0)
                    {
                        //校验和一致,返回成功
                        if (RetrieveDatas == $":{strCmd}\r\n")
                        {
                            // Only an exact echo of the request, with the colon and "\r\n", counts
                            // as success.
                            isOk = true;
                        }
                    }
                    RetrieveDatas = "";
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex.ToString());
            }
            return isOk;
        }
        #endregion

        #region 读取PV和SV
        /// <summary>
        /// 读取PV和SV
        /// </summary>
        /// <param name="pv"></param>
        /// <param name="sv"></param>
        public void ReadPVnSV(ref double pv, ref double sv)
        {
            var tim2 = DateTime.Now;
            #region 如果短时间多次查询，存在缓存数据
            // The cache is used only if both PV and SV were read within 3000 ms; one stale value
            // triggers a fresh query of both.
            if (tim2.Subtract(LastReadPVtime).TotalMilliseconds < IntervalMin
                && tim2.Subtract(LastReadSVtime).TotalMilliseconds < IntervalMin)
            {
                pv = CurrTempPv;
                sv = CurrTempSv;
            }//只要有一个过期，则要重新查询
            else//查询
            #endregion
            {
                try
                {
                    //端口被占用，返回
                    if (Rs485Client.IsValid)
                    {
                        int TempPV = 0x1000;
                        string strTempPV = TempPV.ToString("X").PadLeft(4, '0');

                        // One request for two registers from 0x1000: the first word is PV and the
                        // second is SV.
                        string strCmd = string.Format("{0}03{1}0002", AddrNum.ToString("X").PadLeft(2, '0'), strTempPV);
                        strCmd = strCmd + LRC(strCmd);
                        RetrieveDatas = SendCommand(strCmd);

                        //frame can be 17, 15, or 13 bytes
                        if (!string.IsNullOrEmpty(RetrieveDatas) && RetrieveDatas.Length >= 17)
                        {
                            // The length test above needs 17 characters, enough for two data
                            // words.
                            var flag = $":{AddrNum.ToString("X").PadLeft(2, '0')}03";
                            if (RetrieveDatas.IndexOf(flag) >= 0)
                            {
                                RetrieveDatas = RetrieveDatas.Remove(0, 5);
                                RetrieveDatas = RetrieveDatas.Remove(0, 2);

                                if (RetrieveDatas.Length >= 4)
                                {
                                    // Each word is applied only if four digits remain, so a short
                                    // reply can update PV but not SV.
                                    CurrTempPv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10.00;
                                    RetrieveDatas = RetrieveDatas.Remove(0, 4);
                                }

                                if (RetrieveDatas.Length >= 4)
                                {
                                    CurrTempSv = Convert.ToInt16(RetrieveDatas.Substring(0, 4), 16) / 10.00;
                                    RetrieveDatas = RetrieveDatas.Remove(0, 4);
                                }
                            }
                        }

                        RetrieveDatas = "";

                    }
                    // The outputs get the cached values whether or not they were updated,
                    // including when the port was unusable.
                    pv = CurrTempPv;
                    sv = CurrTempSv;
                    // Unlike ReadPV, both times are stamped after the query, so the 3000 ms window
                    // starts when the reply has been handled.
                    LastReadSVtime = tim2 = DateTime.Now;
                    LastReadPVtime = tim2;
                }
                catch (UnauthorizedAccessException uex)
                {
                    // Handled like any other exception: it is logged, the cached values are
                    // returned, and both times are stamped, so the next call within 3000 ms skips
                    // the bus.
                    logger.LogError(uex.ToString());
                    pv = CurrTempPv;
                    sv = CurrTempSv;
                    LastReadSVtime = tim2 = DateTime.Now;
                    LastReadPVtime = tim2;
                }
                catch (Exception ex)
                {
                    logger.LogError(ex.ToString());
                    pv = CurrTempPv;
                    sv = CurrTempSv;
                    LastReadSVtime = tim2 = DateTime.Now;
                    LastReadPVtime = tim2;
                }
            }
        }
        #endregion

        #region 读取Output
        /// <summary>
        /// 读输出Output
        /// </summary>
        /// <returns></returns>
        public double ReadOutput()
        {
            #region 短时间多次查询，存在缓存数据
            // The output has a longer cache window of 9000 ms.
            if (DateTime.Now.Subtract(LastReadOutputTime).TotalMilliseconds < 9000)
            {
                return CurrTempOutput;
            }
            LastReadOutputTime = DateTime.Now;
            #endregion

            int TempOutput = 0x1012;
            // Stored in tenths, as WriteOutput writes it. A failed read stores -0.1 in the cache
            // until the window expires.
            CurrTempOutput = ReadByte(TempOutput.ToString("X").PadLeft(4, '0')) / 10.00;

            return CurrTempOutput;
        }
        /// <summary>
        /// 设output
        /// </summary>
        /// <param name="newVal"></param>
        /// <returns></returns>
        public bool WriteOutput(double newVal)
        {
            int TempOutput = 0x1012;
            // Tenths, truncated: 55.5 gives 555, sent as "022B".
            string value = ((int)(newVal * 10)).ToString("X").PadLeft(4, '0');
            // Returns true only if the controller echoes the frame, as writeBytes checks.
            return writeBytes(TempOutput.ToString("X").PadLeft(4, '0'), value);
        }
        #endregion

        #endregion
    }
}

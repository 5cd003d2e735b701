/*
 * Turns reply frames from a reader device into comma-separated text lines and, for paged or batch
 * transfers, sends the next request frame back to the device. ExtendCmdHandle reads the command
 * byte at index 3 and calls one handler; the other public handlers are called directly with a
 * frame. Each handler reads fixed byte positions and builds one string, usually starting with the
 * connection's dev value, the byte at index 1 and a status flag, and passes it to
 * cmd.SendMsgToCallBackMethod. Paged tag reads keep counters on this instance between frames, and
 * follow-up frames go out through reader.StorageRespond.
 */
using System;
using System.Text;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
   /// <summary>
   /// Holds the two collaborators every handler writes to: cmd receives each finished text line,
   /// and reader sends frames back to the device. Handlers catch their own exceptions, so a short
   /// or malformed frame ends in a fallback line, an empty line or no line, rather than in an
   /// exception reaching the caller.
   /// </summary>
   public class MachineDataParsing
   {
       
        //声明Reader类
        public Reader reader;

        //声明Command类
        public Command cmd;

        //声明变量设定标签数
        int epcnum_total = 0;

        //声明变量设定上次提取的标签数
        int epcnum_last = 0;

        // A batch read that comes in pages keeps the tags still to come and the pages read so far.
        int total_t = 0;
        /// <summary>
        /// Counts the full 20-tag pages already handed out. On the final page, total_t is used only
        /// when flag is non-zero; otherwise data[7] is used. Both counters sit on the instance
        /// rather than on clientstate, so paged reads interleaved through one instance share them.
        /// </summary>
        int flag = 0;

        /// <summary>
        /// Stores both collaborators as given, with no check. A null cmd shows up only when the
        /// first frame is handled.
        /// </summary>
        public MachineDataParsing(Reader reader,Command cmd)
        {
            this.reader = reader;
            this.cmd = cmd;
        }
        //扩展命令处理方法
        public void ExtendCmdHandle(byte[] hexbyte, int offset, int len, AsyncSocketState clientstate)
        {
            // Dispatches on the byte at index 3 of the array, not at offset + 3, so the frame is
            // expected to start at index 0. Codes without a case are ignored silently and produce
            // no line. hexbyte, offset, len and clientstate are passed unchanged to the chosen
            // handler.
            switch (hexbyte[3])
            {
                //设置标签批处理控制命令
                case 0x06:
                    Set_BatchTag_Respond(hexbyte, offset, len, clientstate);
                    break;
                //获取批处理标签数量
                case 0x08:
                    Get_BatchTag_Respond(hexbyte, offset, len, clientstate);
                    break;
                //设置主机进入定时休眠状态
                case 0x12:
                    SET_TIMINGMODE_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取主机定时休眠状态
                case 0x14:
                    GET_TIMINGMODE_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取WIFI的mac地址
                case 0x20:
                    // Code 0x20 uses index 4 to tell the two directions apart: 0x01 goes to the
                    // get handler and 0x00 to the set handler. Any other value produces nothing.
                    if (hexbyte[4] == 0x01)
                    {
                        Get_WifiMAC_Respond(hexbyte, offset, len, clientstate);
                    }
                    else if (hexbyte[4] == 0x00)
                    {
                        Set_WifiMAC_Respond(hexbyte, offset, len, clientstate);
                    }
                    break;
                //设置与获取主机设置的地区编码
                case 0x21:
                    // The reply to WriteAreaCoding, which asks with 20, is the set reply.
                    byte[] request = cmd.LastRequest(clientstate, 0x51);
                    // When LastRequest returns null, or the stored request has another byte at
                    // index 3, the frame is treated as a get reply.
                    if (request != null && request[3] == 0x20)
                    {
                        Set_AreaCoding_Respond(hexbyte, offset, len, clientstate);
                    }
                    else
                    {
                        Get_AreaCoding_Respond(hexbyte, offset, len, clientstate);
                    }
                    break;
                //获取4G信号指标
                case 0x30:
                    GET_4G_SIM_INFO_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取循环盘点模式参数
                case 0x40:
                    GET_RM_MODE_PARAM_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //设置循环盘点模式参数
                case 0x41:
                    SET_RM_MODE_PARAM_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //设置循环盘点模式的时间
                case 0x42:
                    SET_RM_MODE_TIME_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取循环盘点模式的时间
                case 0x43:
                    GET_RM_MODE_TIME_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //设置指定的多标签识别参数
                case 0x50:
                    SET_SPECIFIED_MULTITAGS_CONFIG_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取指定的多标签识别参数
                case 0x51:
                    GET_SPECIFIED_MULTITAGS_CONFIG_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取F6181型R2000主机电池电压值
                case 0x60:
                    GET_F6181_BATTERY_VOLTAGE_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //过滤器1的批处理存储命令
                case 0x82:
                    // Both storage cases answer the device through reader.StorageRespond as well
                    // as emitting lines. These replies therefore keep a request and reply exchange
                    // going instead of ending it.
                    StorageFilter2_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //过滤器2的批处理存储命令
                case 0x1E:
                    StorageFilter_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //提取垃圾桶的EPC与时间
                case 0xF1:
                    GET_TRASH_EPC_AND_TIME_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //设置垃圾桶485从机地址
                case 0xF2:
                    SET_TRASH_485_ADDR_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //获取垃圾桶485从机地址以及时间
                case 0xF3:
                    GET_TRASH_485_ADDR_AND_TIME_RESPOND(hexbyte, offset, len, clientstate);
                    break;
                //设置垃圾桶485的时间
                case 0xF5:
                    SET_TRASH_485_TIME_RESPOND(hexbyte, offset, len, clientstate);
                    break;
            }
        }

        #region 指令具体处理
        //设置标签批处理控制命令
        public  void Set_BatchTag_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            // The status at index 8 selects the flag in the line: 0x01 gives 1 and anything else
            // gives 0. Bytes 1 and 3 are printed in unpadded hex, so 0x06 prints as 6.
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                if (data[8] == 0x01)
                {
                    retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X");
                }
                else
                {
                    retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X");
                }
            }
            catch { };
            // If reading clientstate or the frame throws, retStr keeps whatever it held, possibly
            // the empty string, and that value is still sent.
            cmd.SendMsgToCallBackMethod(retStr);
        }

        //获取批处理标签数量
        public void Get_BatchTag_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Index 8 is the status. On success the tag records start at index 9, 12 bytes
                // each, and every tag becomes its own line sent at once.
                if (data[8] == 0x01)
                {
                    int temp = data[7];
                    int num = 9;
                    //如果超过一次上传的限制就分次上传，防止铸数据导致丢包
                    if (data[5] > (data[6] + 1))
                    {
                        // This branch assumes the page holds exactly 20 records, so the frame must
                        // reach index 9 + 240. A shorter frame makes Array.Copy throw, the outer
                        // catch ends the method, and no next-page request is sent.
                        for (int j = 0; j < 20; j++)
                        {
                            byte[] realtag = new byte[12];
                            Array.Copy(data, num, realtag, 0, 12);
                            num = num + 12;
                            string batch_epc = Conversion.byteToHexStr(realtag);
                            batch_epc = batch_epc.Replace("-", "");
                            retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X") + "," + batch_epc;
                            cmd.SendMsgToCallBackMethod(retStr);
                        }
                        // Worked example with data[7] = 45. After the first page, total_t = 45 -
                        // 20*1 = 25 and flag = 1. After the second, total_t = 45 - 40 = 5 and flag
                        // = 2, and the last page then reads those 5. This relies on every page
                        // repeating the same overall count in data[7].
                        total_t = temp - 20 * (flag + 1);
                        flag = flag + 1;
                        //下一包数据为下一页的数据
                        byte[] cmde = new byte[9];
                        // The next-page request is nine bytes: fixed 0xBB 0x51 0x03 0x07, data[5]
                        // echoed, data[6] + 1, a checksum, then CR LF.
                        cmde[0] = 0xBB;
                        cmde[1] = 0x51;
                        cmde[2] = 0x03;
                        cmde[3] = 0x07;
                        cmde[4] = data[5];
                        cmde[5] = (byte)(data[6] + 1);
                        cmde[6] = 0x00;
                        // The checksum is the byte-wrapped sum of indices 1 to 5. Example with
                        // data[5] = 3 and data[6] = 0: 0x51 + 0x03 + 0x07 + 0x03 + 0x01 = 0x5F.
                        for (int m = 1; m < 6; m++)
                        {
                            cmde[6] = (byte)(cmde[6] + cmde[m]);
                        }
                        cmde[7] = 0x0D;
                        cmde[8] = 0x0A;
                        // The request is sent only after all 20 lines of this page have gone to
                        // cmd, so the lines of one page always come before the request for the
                        // next page.
                        reader.StorageRespond(clientstate, cmde);
                    }
                    else
                    {
                        // flag == 0 means no earlier page of this read was seen, so the whole
                        // count comes from data[7]. Otherwise total_t holds what the previous page
                        // left.
                        if (flag == 0)
                        {
                            total_t = data[7];
                        }
                        for (int j = 0; j < total_t; j++)
                        {
                            byte[] realtag = new byte[12];
                            Array.Copy(data, num, realtag, 0, 12);
                            num = num + 12;
                            string batch_epc = Conversion.byteToHexStr(realtag);
                            batch_epc = batch_epc.Replace("-", "");
                            retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X") + "," + batch_epc;
                            cmd.SendMsgToCallBackMethod(retStr);
                        }
                        // Resetting both counters ends the paged read, so the next reply starts a
                        // new count.
                        total_t = 0;
                        flag = 0;
                    }
                }
                else
                {
                    // A status other than 0x01 sends one line with flag 0 and no tags, and leaves
                    // total_t and flag unchanged.
                    retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X");
                    cmd.SendMsgToCallBackMethod(retStr);
                }
            }
            catch {
            }
        }

        //设置主机进入定时休眠状态
        public void SET_TIMINGMODE_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Here the status is at index 5. The line takes bytes 1 and 3 relative to offset
                // and ends with 1 or 0.
                if (data[5] == 0x01)
                {
                    byte[] senddata = new byte[4];
                    byte[] senddata1 = new byte[4];
                    Array.Copy(data, 6, senddata, 0, 4);
                    Array.Copy(data, 10, senddata1, 0, 4);
                    retStr = dev + "," + data[offset + 1].ToString("X") + "," + data[offset + 3].ToString("X") + ",1";
                }
                else
                {
                    retStr = dev + "," + data[offset + 1].ToString("X") + "," + data[offset + 3].ToString("X") + ",0";
                }

            }
            catch
            {
                // The fallback line ends in -2 and leaves out the command byte, marking a frame
                // that could not be read.
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        //获取主机定时休眠状态
        public void GET_TIMINGMODE_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // With status 0x01 the frame carries two four-byte times at 6..9 and 10..13, one
                // byte at 14 printed in hex, and two bytes at 15..16.
                if (data[5] == 0x01)
                {
                    byte[] senddata = new byte[4];
                    byte[] senddata1 = new byte[4];
                    Array.Copy(data, 6, senddata, 0, 4);
                    Array.Copy(data, 10, senddata1, 0, 4);
                    string timeout = data[14].ToString("X");
                    byte[] wakeuptime = new byte[2];
                    Array.Copy(data, 15, wakeuptime, 0, 2);
                    // The two times go through bytesToInt_TimingTime, which reads the lowest byte
                    // first. The last pair goes through Conversion.BytesToInt instead.
                    retStr = dev + "," + data[offset + 1].ToString("X") + "," + data[offset + 3].ToString("X") + ",1,"+
                        bytesToInt_TimingTime(senddata) + "," + bytesToInt_TimingTime(senddata1) + "," + timeout + "," + Conversion.BytesToInt(wakeuptime);
                }
                else
                {
                    retStr = dev + "," + data[offset + 1].ToString("X") + "," + data[offset + 3].ToString("X") + ",0";
                }

            }
            catch
            {
                retStr = dev + "," + data[offset+1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #region 获取WIFI的mac指令处理
        //获取WIFI的mac指令处理
        public void Get_WifiMAC_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                byte[] getmac = new byte[12];
                // Twelve bytes from index 5 are decoded as text with the system default code page
                // and split into six pairs joined by hyphens. For example, text A1B2C3D4E5F6
                // becomes A1-B2-C3-D4-E5-F6.
                Array.Copy(data, 5, getmac, 0, 12);
                String macint = Encoding.Default.GetString(getmac);
                // If the decoded text is shorter than 12 characters, Substring throws. The catch
                // then leaves retStr empty, and an empty line is still sent.
                macint = macint.Substring(0, 2) + "-"
                                        + macint.Substring(2, 2) + "-"
                                        + macint.Substring(4, 2) + "-"
                                        + macint.Substring(6, 2) + "-"
                                        + macint.Substring(8, 2) + "-"
                                        + macint.Substring(10, 2);
                // Bytes 3 and 4 are printed with X2, so an index 4 value of 0x01 shows as 01
                // rather than 1.
                retStr = dev + "," + data[1].ToString("X") + "," + data[3].ToString("X2") + "," + data[4].ToString("X2") + "," + macint;
            }
            catch { }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        //设置WIFI的mac指令处理
        public void Set_WifiMAC_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Indices 5 and 6 are printed in unpadded hex after bytes 3 and 4. Neither value
                // is checked here.
                string ok_err = data[5].ToString("X");
                string value = data[6].ToString("X");
                retStr = dev + "," + data[1].ToString("X") + "," + data[3].ToString("X2") + "," + data[4].ToString("X2") + "," + ok_err + "," + value;

            }
            catch { }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #endregion

        #region 地区编码命令处理
        //获取地区编码命令处理
        public void Get_AreaCoding_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // attr and defaultmode print as decimal, not hex. Bytes 7 to 9 are skipped, and 23
                // bytes from index 10 are decoded as text, with any zero bytes kept as characters.
                string attr = data[5].ToString();
                string defaultmode = data[6].ToString();
                byte[] getstr = new byte[23];
                Array.Copy(data, 10, getstr, 0, 23);
                string str = Encoding.Default.GetString(getstr);
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + attr + "," + str + "," + defaultmode;

            }
            catch { }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        //设置地区编码命令处理
        public void Set_AreaCoding_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // The line always carries flag 1; the hex value of index 5 is what shows the
                // device's answer.
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + data[5].ToString("X");

            }
            catch { }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 4G SIM卡信息查询指令
        public void GET_4G_SIM_INFO_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate) 
        {
            string retStr ="";

            string dev="";
            try {
                dev = clientstate.dev;

                // Indices 6 and 7 each pack two values into one byte. For example, 0x21 at index 6
                // gives workmode 1 from the low nibble and version 2 from the high nibble.
                string state = data[5].ToString("X2");
                string workmode = getLow4(data[6]).ToString();
                string version = getHeight4(data[6]).ToString();
                string signal = getLow4(data[7]).ToString();
                string locateflag = getHeight4(data[7]).ToString();
                string ber = data[8].ToString();
                string batterylevel = data[9].ToString();
                // The whole raw frame, through Conversion.byteToHexStr, is appended after the
                // parsed fields.
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + state + "," + workmode + "," + version
                    + "," + signal + "," + locateflag + "," + ber + "," + batterylevel + "," + Conversion.byteToHexStr(data);
               
            }
            catch { 
                // The fallback still reports flag 1 and keeps seven empty fields before the raw
                // frame, so the dump stays in the same column as on success.
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + ",,,,,,,," + Conversion.byteToHexStr(data);
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 设置与获取循环盘点模式参数命令处理
        #region 获取循环盘点模式参数
        public void GET_RM_MODE_PARAM_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;

                byte[] getepc = new byte[8];
                // Bytes read: 8 bytes at 5..12 as one string with spaces removed, single bytes at
                // 13..16, a two-byte value at 17..18, and one byte at 21. Indices 19 and 20 are
                // not read.
                Array.Copy(data, 5, getepc, 0, 8);
                string epc = Conversion.byteToHexStr(getepc).Replace(" ", "");
                string antEnableMap = (data[13] & 0xFF).ToString();
                string target = (data[14] & 0xFF).ToString();
                string session = (data[15] & 0xFF).ToString();
                string scanTime = (data[16] & 0xFF).ToString();
                // The pair is placed last in a four-byte array behind two zeros, so
                // Conversion.bytesToInt gets a full four-byte input that carries only this pair.
                int interval = Conversion.bytesToInt(new byte[] { 0, 0, data[17], data[18] });
                string repeat = (data[21] & 0xFF).ToString();
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + epc + "," +
                    antEnableMap + "," + target + "," + session + "," + scanTime + "," + interval.ToString() + "," + repeat;
            }
            catch
            {
                // Any exception sends flag 0 followed by a single 0 field instead of the parameter
                // list.
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2")+ ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion 
        #region 设置循环盘点模式参数


        public void SET_RM_MODE_PARAM_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Only the status at index 5 is reported, in decimal. The line's flag stays 1
                // whatever that status is.
                string status = (data[5] & 0xFF).ToString();
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + status;
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2") + ",0";

            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #endregion

        #region 获取循环盘点模式的时间
        public void GET_RM_MODE_TIME_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                byte[] gettime = new byte[4];
                // A four-byte value at 5..8 comes first. Then six single bytes at 9..14 follow in
                // the order second, minute, hour, day, month, year, each printed as plain decimal
                // without padding.
                Array.Copy(data, 5, gettime, 0, 4);
                int time = Conversion.bytesToInt(gettime);
                string sec = (data[9] & 0xFF).ToString();
                string min = (data[10] & 0xFF).ToString();
                string hour = (data[11] & 0xFF).ToString();
                string day = (data[12] & 0xFF).ToString();
                string month = (data[13] & 0xFF).ToString();
                string year = (data[14] & 0xFF).ToString();
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + time.ToString() + "," +
                    sec + "," + min + "," + hour + "," + day + "," + month + "," + year;
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2") + ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 获取指定的多标签识别参数
        public void GET_SPECIFIED_MULTITAGS_CONFIG_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                string result = (data[5] & 0xFF).ToString();
                string Quare = data[6].ToString("X2");
                //BufferEPC缓冲区的EPC 的长度
                int bufferEPCLen = (data[7] & 0xFF);
                //BufferEPC缓冲区的EPC 的长度
                string bufferEPCLenAsString = data[7].ToString("X2");
                //BufferEPC缓冲区的EPC 
                string bufferEPCAsStrin = "";
                int bufferstart = 8;

                // The reply holds three variable-length blocks. The EPC block has one length byte
                // at index 7 followed by its data. The TID and user blocks each have two header
                // bytes, the second being the length. Example: EPC length 4 puts the EPC at 8..11,
                // the TID header at 12..13 and the TID data from 14.
                if (bufferEPCLen != 0)
                {
                    byte[] bitEPC = new byte[bufferEPCLen];
                    Array.Copy(data, bufferstart, bitEPC, 0, bitEPC.Length);
                    bufferEPCAsStrin = Conversion.byteToHexStrs(bitEPC);
                    bufferstart = bufferstart + bufferEPCLen;
                }

                //BufferTID缓冲区的TID 的长度
                string bufferTIDLenAsString = data[bufferstart].ToString("X2");
                int bufferTIDLen = (data[bufferstart + 1] & 0xFF);
                string bufferTIDLenAsString1 = data[bufferstart + 1].ToString("X2");
                //BufferTID缓冲区的TID 
                string bufferTIDAsString = "";
                bufferstart += 2;
                // A zero length adds no data bytes, so the next header comes straight after the
                // two header bytes.
                if (bufferTIDLen != 0)
                {

                    byte[] bitTID = new byte[bufferTIDLen];
                    Array.Copy(data, bufferstart, bitTID, 0, bitTID.Length);
                    bufferTIDAsString = Conversion.byteToHexStrs(bitTID);
                    bufferstart = bufferstart + bufferTIDLen;
                }

                //BufferUser缓冲区的User 的长度
                string bufferUserLenAsString = data[bufferstart].ToString("X2");
                int bufferUserLen = (data[bufferstart + 1] & 0xFF);

                string bufferUserLenAsString1 = data[bufferstart + 1].ToString("X2");

                string bufferUserAsString = "";
                bufferstart += 2;
                if (bufferUserLen != 0)
                {
                    byte[] bitUser = new byte[bufferUserLen];
                    Array.Copy(data, bufferstart, bitUser, 0, bitUser.Length);
                    bufferUserAsString = Conversion.byteToHexStrs(bitUser);
                    bufferstart = bufferstart + bufferUserLen;
                }

                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + result + "," + Quare + "," + bufferEPCLenAsString
                     + "," + bufferEPCAsStrin + "," + bufferTIDLenAsString + "," + bufferTIDLenAsString1 + "," + bufferTIDAsString +
                     "," + bufferUserLenAsString + "," + bufferUserLenAsString1 + "," + bufferUserAsString;

            }
            catch
            {
                // Reading past the end of the frame in any block throws, and the short flag 0 line
                // is sent instead.
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2") + ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 设置指定的多标签识别参数
        public void SET_SPECIFIED_MULTITAGS_CONFIG_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Indices 5 and 6 are reported in decimal after flag 1. There is no branch on
                // their values.
                string status = (data[5] & 0xFF).ToString();
                string value = (data[6] & 0xFF).ToString();

                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + status + "," + value;
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2") + ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 获取F6181型R2000主机电池电压值
        public void GET_F6181_BATTERY_VOLTAGE_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Index 5 is not read, and the line hard-codes 1 before the values. Indices 6 to 8
                // print as decimal, and 9..10 go through Conversion.BytesToInt.
                string head = (data[6] & 0xFF).ToString();
                string high = (data[7] & 0xFF).ToString();
                string low = (data[8] & 0xFF).ToString();
                string msa = Conversion.BytesToInt(new byte[] { data[9], data[10] }).ToString();
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + ",1,"+
                    head + "," + high + "," + low+","+msa;
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2") + ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 设置循环盘点模式的时间
        public void SET_RM_MODE_TIME_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Only index 5 is reported, in decimal, after flag 1.
                string status = (data[5] & 0xFF).ToString();
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + status;


            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2") + ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

      #endregion
        #region 过滤器1的批处理透传盘库

        //过滤器1的批处理processing

        public void StorageFilter2_RESPOND(byte[] data, int offset, int len,AsyncSocketState clientstate)
        {
            // The acknowledgement is eleven bytes: fixed 0xBB 0x51 0x05 0x81, indices 4 to 7
            // copied from the incoming frame, a checksum over indices 1 to 7, then CR LF. It is
            // sent only after all tag lines have gone out.
            byte[] date = new byte[11];
            date[0] = 0xBB;
            date[1] = 0x51;


            date[2] = 0x05;
            date[3] = 0x81;
            date[4] = data[4];
            date[5] = data[5];
            date[6] = data[6];
            date[7] = data[7];
            date[8] = 0x00;
            for (int j = 1; j < 8; j++)
            {
                date[8] = (byte)(date[8] + date[j]);
            }
            date[9] = 0x0D;
            date[10] = 0x0A;
            // Tag records are 20 bytes each, and 17 bytes are treated as framing. For example, a
            // 57-byte frame gives (57 - 17) / 20 = 2 records, at 8..27 and 28..47. Any remainder
            // is ignored.
            int aleng = data.Length - 17;

            int epdnum = aleng / 20;

            string ret = "";
            string tag_rssi = "";
            string tag_pc = "";
            string port = "";
            string antid = "";
            string m = "000001";
            string time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string tag_len = "";
            string le = "";
            // antid names the connection: ip_addr for net connections and com for com connections.
            // It stays empty for any other type.
            if (clientstate.types == connect.net)
                antid = clientstate.ip_addr;
            else if(clientstate.types == connect.com)
                antid = clientstate.com;

            //定义起始长度
            int list = 8;
            byte[] number = new byte[12];
            int j1 = 0;
            string[] resul = new string[epdnum];
            for (int j = 0; j < epdnum; j++)
            {
                //截取出EPC号
                for (int k = 0; k < 12; k++, list++)
                {
                    // After the copy, list points just past the 12 EPC bytes. The following fields
                    // are read relative to it, and list then moves 8 more to reach the next
                    // record.
                    number[k] = data[list];
                }
                //截取出标签长度
                tag_len = data[list + 2].ToString();

                // The two bytes after the EPC are read big-endian. Because ~(x - 1) equals -x, the
                // result is the signed 16-bit value divided by 10. Example: 0xFF38 gives
                // (Int16)0xFF37 = -201, ~(-201) = 200, and 200 / -10.0 = -20.
                tag_rssi = (~(Int16)((data[list] << 8 | data[list + 1]) - 1) / -10.0).ToString();
                // ToString uses the current culture, which may write a decimal comma. Replacing it
                // with a dot keeps the value from being split inside the comma-separated line.
                tag_rssi = tag_rssi.Replace(",", ".");
                //截取出PC
                tag_pc = data[list + 3].ToString("X2") + data[list + 4].ToString("X2") + data[list + 5].ToString("X2") + data[list + 6].ToString("X2");
                //截取天线端口号
                port = data[list+7].ToString();
                // Record fields, in order: length from list + 2, the EPC, the literal 3000, the
                // RSSI, four bytes from list + 3 to list + 6 as hex, and port from list + 7.
                resul[j1] = tag_len + "," + Conversion.byteToHexStr_EPC(number) + ",3000," + tag_rssi + "," + tag_pc + "," + port;
                list = list + 8;
                j1++;
            }
            for (int j = 0; j < epdnum; j++)
            {
                // Each line starts with dev and the fixed fields 97, 1 and 22. It then adds the
                // record, the connection name, the literal 000001, one timestamp taken for the
                // whole frame, and empty trailing fields.
                ret = clientstate.dev + ",97,1," + 22.ToString() + "," + resul[j] + "," + antid + "," + m + "," + time + "," + le + ",,";
                cmd.SendMsgToCallBackMethod(ret);
            }
            // The acknowledgement goes out even when the frame held no complete record.
            reader.StorageRespond(clientstate, date);
        }
        #endregion
        #region 过滤器2的批处理透传盘库

        //过滤器2的批处理processing
        public void StorageFilter_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            //第一个字节为状态码，1为开始指令，2为请求标签，3为上位机返回是否接受请求
            string clientstates = data[4].ToString("X");
            if (data.Length < 5)
                return;

            // The eight-byte reply is fixed 0xBB 0x51 0x02, indices 3 and 4 echoed, a checksum
            // over indices 1 to 4, then CR LF. The same reply serves both status values.
            byte[] date = new byte[8];
            date[0] = 0xBB;
            date[1] = 0x51;

            date[2] = 0x02;
            date[3] = data[3];
            date[4] = data[4];

            date[5] = 0x00;
            // Example with index 3 = 0x1E and index 4 = 0x01: the checksum is 0x51 + 0x02 + 0x1E +
            // 0x01 = 0x72.
            for (int j = 1; j < 5; j++)
            {
                date[5] = (byte)(date[5] + date[j]);
            }
            date[6] = 0x0D;
            date[7] = 0x0A;

            string ret = "";
            string tag_rssi = "";
            string antid = "";
            // The status is compared as unpadded hex text, so byte 0x01 matches "1" and 0x02
            // matches "2". Any other status produces neither lines nor a reply.
            switch (clientstates)
            {
                //第一位检测是否是最外层过滤器开始的确认指令，第一位只能为1
                case "1":
                    // Status 1 opens a transfer: both counters go back to zero, cmd.StrogeFilter
                    // is raised with empty arguments, and the reply is sent at once.
                    epcnum_total = 0;
                    epcnum_last = 0;
                    cmd.StrogeFilter(EventArgs.Empty);
                    reader.StorageRespond(clientstate, date);
                    break;
                //第一位请求字，第一位只能为2
                case "2":

                    if (data.Length < 9)
                        break;
                    //截取获取标签数量
                    string total = data[7].ToString("X") + data[8].ToString("X2");
                    int epdnum = System.Convert.ToInt32(total, 16);
                    // Totals over 20 are handed out 20 per request. Example with 45: first frame,
                    // 45 - 0 = 45, so 20 are taken and epcnum_last becomes 20; second, 25, so 20
                    // more and epcnum_last becomes 40; third, 5, so 5 are taken and epcnum_last
                    // stays 40. Totals of 20 or less are taken whole and leave the counters
                    // untouched.
                    if (epdnum > 20)
                    {
                        epcnum_total = epdnum - epcnum_last;
                        if(epcnum_total>20)
                        {
                            epdnum = 20;
                            epcnum_last = epcnum_last + 20;
                        }
                        else epdnum = epcnum_total;
                    }
                    // The count is also capped at the number of full 12-byte records after index
                    // 9. A short frame therefore yields fewer lines instead of reading past its
                    // end.
                    int available = (data.Length - 9) / 12;
                    epdnum = Math.Max(0, Math.Min(epdnum, available));
                    
                    int list = 9;
                    byte[] number = new byte[12];
                    int j1 = 0;
                    string[] resul = new string[epdnum];

                    for (int j = 0; j < epdnum; j++)
                    {
                        //截取出EPC号
                        for (int k = 0; k < 12; k++, list++)
                        {
                            number[k] = data[list];
                        }

                        resul[j1] = Conversion.byteToHexStr(number);
                        j1++;
                    }

                    tag_rssi = "";

                    // After the EPC records, the code looks for two 0x7E bytes at list + 3 and
                    // list + 4, or else at length - 7 and length - 6. The four bytes after the
                    // marker become tag_rssi as eight hex digits. If neither marker is found,
                    // tag_rssi stays empty.
                    if (data.Length > (list + 8))
                    {
                        if (data[list + 3] == 0x7E && data[list + 4] == 0x7E)
                        {
                            tag_rssi = data[list + 5].ToString("X2") + data[list + 6].ToString("X2") + data[list + 7].ToString("X2") + data[list + 8].ToString("X2");
                        }
                        else
                        {
                            if (data[data.Length - 7] == 0x7E && data[data.Length - 6] == 0x7E)
                            {
                                tag_rssi = data[data.Length - 5].ToString("X2") + data[data.Length - 4].ToString("X2") + data[data.Length - 3].ToString("X2") + data[data.Length - 2].ToString("X2");
                            }
                        }
                    }
              // pc, rssi, readcount, accessCode, opRoSpecID and filterStatus are fixed text here,
              // not read from the frame.
              var pc ="1";
              var rssi = "3000";
              var readcount = "";
              var accessCode = "00000000";
              var opRoSpecID = "";
              var filterStatus = "";
              var epc = "";
              if (clientstate.types == connect.net)
                  antid = clientstate.ip_addr;
              else if (clientstate.types == connect.com)
                  antid = clientstate.com;
              var antennaID = "000001";
              var lastSeenTimestampUTC = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                for (int j = 0; j < resul.Length; j++)
                {
                     epc= resul[j];
                    // Each line starts with tag_rssi, then the fixed fields 97, 1 and 22 and one
                    // EPC. The timestamp is taken once for the whole frame.
                    ret = tag_rssi + ",97,1," + 22.ToString() + "," + pc + "," + epc + "," + rssi +"," + readcount + "," + accessCode + "," + opRoSpecID + "," + antid + "," + antennaID + "," + lastSeenTimestampUTC+","+filterStatus+",";
                    cmd.SendMsgToCallBackMethod(ret);
                }
                // The reply goes out after the lines even when the capped count is zero. Frames
                // shorter than nine bytes leave the case early and get neither lines nor a reply.
                reader.StorageRespond(clientstate, date);
                break;

            }

        }
        #endregion
        #region 提取垃圾桶的EPC与时间
        public void GET_TRASH_EPC_AND_TIME_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                //识别方式
                int identify = (data[4] & 0xFF);
                //EPC长度
                int epclen = (data[5] & 0xFF);
                // Variable layout: identify at 4, EPC length at 5, the EPC from 6, then a
                // four-byte time at 6 + length. Example: length 12 puts the EPC at 6..17 and the
                // time at 18..21. Length 0 prints NULL and reads the time from 6..9.
                byte[] epc = new byte[epclen];
                Array.Copy(data, 6, epc, 0, epclen);
                string epcstr = "NULL";
                if (epc.Length != 0)
                    epcstr = Conversion.byteToHexStr_EPC(epc);
                byte[] gettime = new byte[4];
                Array.Copy(data, 6 + epclen, gettime, 0, 4);
                int time = Conversion.bytesToInt(gettime);
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + identify.ToString() + "," +
                    epcstr +"," +time.ToString();
            }
            catch
            {
                // The fallback has flag 0 and no fields after the command byte.
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2");
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 设置垃圾桶485从机地址
        public void SET_TRASH_485_ADDR_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {

                // Only a status of 0x01 at index 5 reports the value at index 4. Any other status
                // gives flag 0 with nothing after the command byte.
                if (data[5] == 0x01)
                {
                    dev = clientstate.dev;
                    string attr = (data[4] & 0xFF).ToString();
                    retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + attr;
                }
                else
                {
                    retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2");
                }
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2");

            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取垃圾桶485从机地址以及时间
        public void GET_TRASH_485_ADDR_AND_TIME_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                //识别方式
                int attr = (data[4] & 0xFF);
                // Index 4 and a four-byte time at 5..8, through Conversion.bytesToInt, are
                // reported as decimal.
                byte[] gettime = new byte[4];
                Array.Copy(data, 5, gettime, 0, 4);
                int time = Conversion.bytesToInt(gettime);
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + attr.ToString() + "," +
                    time.ToString();
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2");

            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 设置垃圾桶485的时间
        public void SET_TRASH_485_TIME_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                //识别方式
                int attr = (data[4] & 0xFF);
                // Same byte layout as the get reply: index 4, then four bytes at 5..8 through
                // Conversion.bytesToInt.
                byte[] gettime = new byte[4];
                Array.Copy(data, 5, gettime, 0, 4);
                int time = Conversion.bytesToInt(gettime);
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[3].ToString("X2") + "," + attr.ToString() + "," +
                    time.ToString();
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X") + ",0," + data[3].ToString("X2");

            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 套牌作弊响应数据处理
        public void SHAKE_HANDS_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            try
            {
                // Eight bytes from index 3 are converted with Conversion.byteToHexStr. The result
                // is compared as text with the Fn bytes of each ScrambleTag.DetectionClients entry
                // whose _clients equals this clientstate.
                byte[] sn = new byte[8];
                //截取出套牌车辆返回的标签数据，使用CRC检验值数组判断数据来源
                Array.Copy(data, 3, sn, 0, 8);

                string realCRCtohex = Conversion.byteToHexStr(sn);

                //测试数据是否收到识别器返回数据
                for (int i = 0; i < ScrambleTag.DetectionClients.Count; i++)
                {
                    // A match sets isScrambleTag on the connection and isStop on the entry, and
                    // the search stops there. No line is sent to cmd in any case, and exceptions
                    // are swallowed.
                    if (clientstate == ScrambleTag.DetectionClients[i]._clients)
                    {
                        string backFrameCRC = Conversion.byteToHexStr(ScrambleTag.DetectionClients[i].Fn);
                        if (backFrameCRC == realCRCtohex)
                        {
                           ScrambleTag.DetectionClients[i]._clients.isScrambleTag = true;
                          ScrambleTag.DetectionClients[i].isStop = true;
                            break;
                        }
                    }
                }
            }
            catch
            {
            }

        }

        #endregion

        #region 模块返回数据处理

        public void BYD_ID_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Index 3 selects the form. With 0x01, index 4 gives the result, 1 or -1. With
                // 0x81, 16 bytes from index 4 are printed through Conversion.byteToHexStr. Any
                // other value leaves retStr empty, and the empty line is still sent.
                if (data[3] == 0x01)
                {
                    if (data[4] == 0x01)
                    {
                        retStr = dev + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + ",1";
                    }
                    else
                    {
                        retStr = dev + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + ",-1";
                    }
                }
                else if(data[3] == 0x81)
                {
                    byte[] FID = new byte[16];
                    Array.Copy(data, 4, FID, 0, 16);
                    string FIDHEX = Conversion.byteToHexStr(FID);
                    retStr = dev + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + "," + FIDHEX;
                }

            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";

            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #endregion

        #region 模块返回标签数据

        public void BYD_TAGS_CONTENT_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                string hexdata = Conversion.byteToHexStr(data);
                //FID
                byte[] FID = new byte[16];
                // Layout: 16 bytes at 3..18, one byte at 19 in hex, a count at 20, then count
                // entries, each a length byte followed by that many bytes.
                Array.Copy(data, 3, FID, 0, 16);
                string FIDHEX = Conversion.byteToHexStr(FID);

                //OpRoSSpec
                string OpRoSSpec = data[19].ToString("X2");
                //BufferCount
                string BufferCount = data[20].ToString();
                string[] epcs = new string[int.Parse(BufferCount)];

                // Example with count 2: a length of 12 at 21 puts the first entry at 22..33, the
                // next length at 34 and the second entry from 35. A length that runs past the
                // frame throws, and the -2 line is sent.
                int index = 21;
                for (int i = 0; i < int.Parse(BufferCount); i++)
                {
                    //获取EPC码的长度
                    int epcLen = data[index];
                    index++;
                    //获取EPC码
                    byte[] epc = new byte[epcLen];
                    Array.Copy(data, index, epc, 0, epcLen);
                    index = index + epcLen;
                    epcs[i] = Conversion.byteToHexStr(epc);
                }

                // The count is printed before the entries, so the number of entry fields that
                // follow is always stated in the line.
                retStr = dev + "," + data[offset + 1].ToString("X2") + "," + FIDHEX + "," + OpRoSSpec + "," + BufferCount;

                for (int i = 0; i < epcs.Length; i++)
                {
                    retStr = retStr + "," + epcs[i];
                }
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X2") + ",-2";

            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #endregion

        #region GPS

        public void Get_GPS(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // The whole frame is decoded as text and cut to what lies between the first $ and
                // the first *. A frame without * makes GetRealStr throw, and the exception text is
                // sent.
                string getstr = Encoding.Default.GetString(data);
                getstr = GetRealStr(getstr, "$", "*");
                string delimStr = ",,";
                char[] delimiter = delimStr.ToCharArray();
                // Splitting on the characters of ",," splits at every single comma, so empty
                // fields stay in place and each index keeps its position.
                String[] dialData = getstr.Split(delimiter);
                // Field 2 equal to A selects the success line. The state character comes from raw
                // byte 7, and the line uses fields 9, 1, 5, 3, 7 and 8 in that order.
                if (dialData[2] == "A")
                {
                    byte[] statebytes = new byte[1];
                    statebytes[0] = data[7];
                    string state = Encoding.Default.GetString(statebytes);
                    string numer = dialData[9];
                    string time = dialData[1];
                    string x = dialData[5];
                    string x1 = dialData[3];
                    string y = dialData[7];
                    string y1 = dialData[8];
                    retStr = dev + "," + data[1].ToString("X") + ",1,GPS," + numer + "," + time + "," + x + "," + x1 + "," + y + "," + y1 + "," + state + ",有效数据:" + Conversion.byteToHexStr(data);
                }
                else
                {
                    retStr = dev + "," + data[1].ToString("X") + ",0,GPS,无效定位,无效数据:" + Conversion.byteToHexStr(data);
                }
            }
            catch (Exception err)
            {
                // Exception.ToString includes the type, message and stack trace, and all of it
                // goes into the line.
                retStr = dev + "," + data[1].ToString("X") + ",0,GPS," + err.ToString();
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #endregion

        #region  Write_NetName Respond 

        public void Write_NetName_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;

                // 0x01 at index 4 gives 1. Any other value, and any exception, give 0, so a
                // refusal and an unreadable frame produce the same line.
                if (data[4] == 0x01)
                {
                    retStr = dev + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",1";
                }
                else
                {
                    retStr = dev + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
                }
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #endregion

        #region Read_NetName Respond 

        public void Read_NetName_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            string strNetName = "";
            try
            {
                dev = clientstate.dev;
                // Index 4 gives the name length, and the name follows from index 5, decoded with
                // the default code page. If the frame is shorter, the catch sends flag 0 with an
                // empty name.
                byte[] strbyte = new byte[data[4]];
                Array.Copy(data, 5, strbyte, 0, data[4]);
                strNetName = System.Text.Encoding.Default.GetString(strbyte);
                retStr = dev + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",1," + strNetName;
            }
            catch
            {
                retStr = dev + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0," + strNetName;
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }

        #endregion

        #region Get_GPIO_IN_STATE
        public void Get_GPIO_IN_STATE(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = "";
            try
            {
                dev = clientstate.dev;
                // The byte at 5 becomes hex text and is passed to Conversion.HexString2BinString.
                // After spaces are removed, characters 4 to 7 are kept; if eight binary digits
                // come back, these are the low four bits, so 0x0A would give 1010.
                string readState = Conversion.HexString2BinString(data[5].ToString("X2"));
                readState = readState.Replace(" ", "").Substring(4, 4);
                string attr = (data[4] & 0xFF).ToString();
                retStr = dev + "," + data[1].ToString("X") + ",1," + data[2].ToString("X2") + "," + readState + "," + attr;
            }
            catch
            {
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion 
        #region 获取485模式控制返回的方位数据
        public void GetAccessDir(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                // Indices 3 and 4 are read from the start of the array, while the direction and
                // byte 1 add offset. The direction is big-endian: 0x01 and 0x2C give 300.
                string gpio_flag = data[3].ToString();
                string optionFlag = data[4].ToString();
                string dir = (UInt16)((data[offset + 5] << 8) | (data[offset + 6])) + "";
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + gpio_flag + "," + optionFlag + "," + dir + "," + Conversion.byteToHexStr(data);
                
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取EPC对比返回数据
        public void GetContrastEPC(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                // The length byte counts 16-bit words, so 6 means 12 bytes. The bytes are copied
                // from index 4 onward and printed through cmd.ToHexString.
                byte length = data[offset + 3];
                byte[] epcByte = new byte[length * 2];
                System.Buffer.BlockCopy(data, 4, epcByte, 0, length * 2);
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + cmd.ToHexString(epcByte);
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取mac地址以及STM32内部ID
        public void GetMACDev(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";

            string dev = "";
            try
            {
                dev = clientstate.dev;
                // The fixed part starts at offset + 3: six bytes joined by hyphens, four bytes as
                // hex, a big-endian version at +13..+14, one byte at +15 in decimal, one at +16 in
                // hex, and three two-byte values at +17..+22.
                string mac = data[offset + 3].ToString("X2") + "-" + data[offset + 4].ToString("X2") + "-"
                    + data[offset + 5].ToString("X2") + "-" + data[offset + 6].ToString("X2") + "-"
                  + data[offset + 7].ToString("X2") + "-" + data[offset + 8].ToString("X2");
                string stm32_id = data[offset + 9].ToString("X2") + data[offset + 10].ToString("X2")
                   + data[offset + 11].ToString("X2") + data[offset + 12].ToString("X2");
                string version = (UInt16)((data[offset + 13] << 8) | (data[offset + 14])) + "";

                string ip = (data[offset + 15] & 0xFF).ToString();
                string para_1 = data[offset + 16].ToString("X2");
                byte[] battery;
                byte[] charge;
                byte[] pd;
                battery = new byte[2] { data[offset + 17], data[offset + 18] };
                charge = new byte[2] { data[offset + 19], data[offset + 20] };
                pd = new byte[2] { data[offset + 21], data[offset + 22] };

                // Each two-byte value goes through GetPercent, so the line shows a bucket such as
                // 60 rather than the raw reading.
                string voltage = GetPercent(Conversion.BytesToInt(battery)).ToString();
                string charge_voltage = GetPercent(Conversion.BytesToInt(charge)).ToString();
                string pd_voltage = GetPercent(Conversion.BytesToInt(pd)).ToString();

                
                string ch = "";
                string uid = "";
                string workMode = "";
                string communicationMode = "";
                string mask = "";
                string scanMode = "";
                string pd_state = "";
                string brightness = "";
                string air = "";
                string uhfmac = "";
                string NFC = "";
                // The middle group needs at least 42 bytes when dev is non-empty, and 38 when dev
                // is empty or null. A null dev with 42 or more bytes passes the first test.
                if (((clientstate.dev !="") && (data.Length >= 42)) || ((clientstate.dev == "" || clientstate.dev == null) && (data.Length >= 38)))
                {
                     ch = (data[offset + 23] & 0xFF).ToString();
                     uid = (data[offset + 24] & 0xFF).ToString();
                     workMode = (data[offset + 25] & 0xFF).ToString();
                     communicationMode = (data[offset + 26] & 0xFF).ToString();
                     mask = data[offset + 27].ToString("X2") + data[offset + 28].ToString("X2") + data[offset + 29].ToString("X2") + data[offset + 30].ToString("X2");
                     scanMode = Conversion.BytesToInt(new byte[2] { data[offset + 31], data[offset + 32] }).ToString();
                     pd_state = (data[offset + 33] & 0xFF).ToString();
                }
                // The last group needs 62 bytes and reads up to offset + 53, because the 16 bytes
                // copied from offset + 38 end there.
                if ((data.Length >= 62))
                {
                    brightness = data[offset + 34].ToString("X2");

                    air = Conversion.BytesToInt(new byte[2] { data[offset + 35], data[offset + 36] }).ToString();

                    uhfmac = (data[offset + 37] & 0xFF).ToString();

                    byte[] EPC = new byte[16];
                    Array.Copy(data, offset + 38, EPC, 0, EPC.Length);

                    NFC = Conversion.byteToHexStr(EPC);
                }
                // Every field is always present in the line, empty when its group was skipped, so
                // column positions are the same for every frame length.
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + mac + "," + stm32_id + "," + version + "," +
                    ip + "," + para_1 + "," + voltage + "," + charge_voltage + "," + pd_voltage + "," + ch + "," + uid
                    +"," + workMode + "," + communicationMode + "," + mask + "," + scanMode + "," + pd_state + "," + brightness + "," + air + "," + uhfmac +"," + NFC;
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
        }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 电池电压换算百分比
        //电压 换算 
        //    1、4150~4200      
        //    2、4100～4150
        //    3、4020～4100 
        //    4、3950～4020（红灯停止闪烁变绿灯）
        //    5、3870～3950 
        //    6、3810～3870（红灯闪烁） 
        //    7、3760～3810 
        //    8、3650～3760（蜂鸣器停止鸣叫）
        //    9、3550～3650 
        //   10、3440～3550
        //   11、3280～3440    (状态灯一直亮)
        //   12、3100～3280    (机器关机）
        public int GetPercent(int Voltseg)
        {
            // The buckets include their lower bound: 4120 falls in 4100..4149 and gives 90, and
            // 3900 gives 60. Values under 3100 match no branch and keep the initial 0, the same as
            // the lowest bucket.
            int percent = 0;
            if (Voltseg >= 4150)
            {
                percent = 100;
            }
            else if (Voltseg >= 4100 && Voltseg < 4150)
            {
                percent = 90;
            }
            else if (Voltseg >= 4020 && Voltseg < 4100)
            {
                percent = 80;
            }
            else if (Voltseg >= 3950 && Voltseg < 4020)
            {
                percent = 70;
            }
            else if (Voltseg >= 3870 && Voltseg < 3950)
            {
                percent = 60;
            }
            else if (Voltseg >= 3810 && Voltseg < 3870)
            {
                percent = 50;
            }
            else if (Voltseg >= 3760 && Voltseg < 3810)
            {
                percent = 40;
            }
            else if (Voltseg >= 3650 && Voltseg < 3760)
            {
                percent = 30;
            }
            else if (Voltseg >= 3550 && Voltseg < 3650)
            {
                percent = 20;
            }
            else if (Voltseg >= 3440 && Voltseg < 3550)
            {
                percent = 10;
            }
            else if (Voltseg >= 3280 && Voltseg < 3440)
            {
                percent = 5;
            }
            else if (Voltseg >= 3100 && Voltseg < 3280)
            {
                percent = 0;
            }
            return percent;
        }
        #endregion
        #region 获取工作模式参数
        public void GetWorkMode(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            // dev is read before the try, so a null clientstate throws out of the method instead
            // of producing the -2 line.
            string dev = clientstate.dev;
            try
            {
                string gpio_flag = data[offset + 3].ToString();
                string optionFlag = data[offset + 4].ToString();
                string chid_sam1 = data[offset + 5].ToString();
                string chid_sam2 = data[offset + 6].ToString();
                string chid_sam3 = data[offset + 7].ToString();
                string chid_sam4 = data[offset + 8].ToString();
                string uid1 = data[offset + 9].ToString();
                string uid2 = data[offset + 10].ToString();
                string uid3 = data[offset + 11].ToString();
                string uid4 = data[offset + 12].ToString();
                string mask1 = data[offset + 13].ToString();
                string mask2 = data[offset + 14].ToString();

                // interval is big-endian: 0x03 and 0xE8 give 1000.
                string interval = ((UInt16)((data[offset + 15] << 8) | (data[offset + 16]))).ToString();
                string modeReadContent = data[offset + 17].ToString();
                string modeCommunication = data[offset + 18].ToString();
                string readAddr = data[offset + 19].ToString("X2");
                string readLen = data[offset + 20].ToString("X2");
                string pd = data[offset + 21].ToString();
                string gpio = data[offset + 22].ToString();

                // Each of the four addresses is a literal prefix letter plus three bytes in
                // unpadded hex joined by dots. Offsets 23 and 30 are not read.
                string host_ip = "S" + data[offset + 24].ToString("X")
                   + "." + data[offset + 25].ToString("X")
                   + "." + data[offset + 26].ToString("X");

                string audi_ip = "S" + data[offset + 27].ToString("X")
                   + "." + data[offset + 28].ToString("X")
                   + "." + data[offset + 29].ToString("X");
               
                string protocol_IP = "R" + data[offset + 31].ToString("X")
                   + "." + data[offset + 32].ToString("X")
                   + "." + data[offset + 33].ToString("X");
                string wlanIP = "R" + data[offset + 34].ToString("X")
                   + "." + data[offset + 35].ToString("X")
                   + "." + data[offset + 36].ToString("X");
                // pd and gpio are read before the addresses but written last in the line.
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + gpio_flag + "," + optionFlag + "," +
                    chid_sam1 + "," + chid_sam2 + "," + chid_sam3 + "," + chid_sam4 + "," + uid1 + "," + uid2 + "," + uid3 + "," + uid4 + "," + mask1 + "," + mask2 + "," +
                    interval + "," + modeReadContent + "," + modeCommunication + "," + readAddr + "," + readLen + "," + host_ip + "," + audi_ip + "," + protocol_IP + "," + wlanIP + "," + pd + "," + gpio;
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取通信参数
        public void GetCommunicationInfo(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = clientstate.dev;
            try
            {
                string mac = data[offset + 3].ToString("X2") + "-" + data[offset + 4].ToString("X2") + "-"
                    + data[offset + 5].ToString("X2") + "-" + data[offset + 6].ToString("X2") + "-"
                  + data[offset + 7].ToString("X2") + "-" + data[offset + 8].ToString("X2");
                // Five four-byte addresses, from offset + 9 to offset + 28, are printed as dotted
                // decimal. For example, bytes 192, 168, 1, 10 give 192.168.1.10.
                string RFID = data[offset + 9].ToString() + "."
                  + data[offset + 10].ToString() + "."
                  + data[offset + 11].ToString() + "."
                  + data[offset + 12].ToString();
                string IP = data[offset + 13].ToString() + "."
                  + data[offset + 14].ToString() + "."
                  + data[offset + 15].ToString() + "."
                  + data[offset + 16].ToString();

                string mask = data[offset + 17].ToString() + "."
                   + data[offset + 18].ToString() + "."
                   + data[offset + 19].ToString() + "."
                   + data[offset + 20].ToString();
                string gateway = data[offset + 21].ToString() + "."
                  + data[offset + 22].ToString() + "."
                  + data[offset + 23].ToString() + "."
                  + data[offset + 24].ToString();
                string DNS = data[offset + 25].ToString() + "."
                  + data[offset + 26].ToString() + "."
                  + data[offset + 27].ToString() + "."
                  + data[offset + 28].ToString();
                // Both ports are big-endian pairs: 0x1F and 0x90 give 8080.
                string Port = ((UInt16)((data[offset + 29] << 8) | (data[offset + 30]))).ToString();
                string PC_Port = ((UInt16)((data[offset + 31] << 8) | (data[offset + 32]))).ToString();
                string DHCP = data[offset + 33].ToString();
                string region = data[offset + 34].ToString("X2");

                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + mac + "," + RFID + "," + IP + "," +
                    mask + "," + gateway + "," + DNS + "," + Port + "," + PC_Port + "," + DHCP + "," + region;
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取SIM卡参数
        public void GetSIM(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = clientstate.dev;
            try
            {
                byte[] imsi = new byte[16];
                // Three 16-byte text blocks sit at offset + 3, offset + 19 and offset + 35. They
                // are decoded with the default code page and not trimmed, so padding bytes stay in
                // the strings.
                Array.Copy(data, offset + 3, imsi, 0, 16);
                string simIMSI = Encoding.Default.GetString(imsi);
                byte[] serverip = new byte[16];
                Array.Copy(data, (offset + 3 + 16), serverip, 0, 16);
                string serverIP = Encoding.Default.GetString(serverip);

                byte[] apn = new byte[16];
                Array.Copy(data, (offset + 3 + 32), apn, 0, 16);
                string simAPN = Encoding.Default.GetString(apn);

                // After the 48 text bytes come four address bytes at offset + 51..54 and a
                // big-endian port at offset + 55..56.
                string protocolIP = data[offset + 3 + 48].ToString() + "."
                  + data[offset + 4 + 48].ToString() + "."
                  + data[offset + 5 + 48].ToString() + "."
                  + data[offset + 6 + 48].ToString();

                string protocolPort = ((UInt16)((data[offset + 7 + 48] << 8) | (data[offset + 8 + 48]))).ToString();
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + simIMSI + "," + serverIP + "," + simAPN + "," +
                    protocolIP + "," + protocolPort;
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取WIFI参数
        public void GetWifi(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = clientstate.dev;
            try
            {
                byte[] wifiname = new byte[16];
                // The name is 16 bytes at offset + 3 and the password 64 bytes at offset + 19.
                // Both are decoded untrimmed, and both are written into the line as text.
                Array.Copy(data, offset + 3, wifiname, 0, 16);
                string wifiName = Encoding.Default.GetString(wifiname);
                byte[] wifipw = new byte[64];
                Array.Copy(data, (offset + 3 + 16), wifipw, 0, 64);
                string wifiPW = Encoding.Default.GetString(wifipw);
                // The fields after the text start at offset + 83. Address, mask, gateway and DNS
                // are four-byte dotted decimals at 83..98, the port is big-endian at 99..100, and
                // then come one byte each at 101 and 102.
                string ip = data[offset + 3 + 16+ 64].ToString() + "."
                  + data[offset + 4 + 16+ 64].ToString() + "."
                  + data[offset + 5 + 16+ 64].ToString() + "."
                  + data[offset + 6 + 16+ 64].ToString();

                string mask = data[offset + 7 + 16 + 64].ToString() + "."
                  + data[offset + 8 + 16 + 64].ToString() + "."
                  + data[offset + 9 + 16 + 64].ToString() + "."
                  + data[offset + 10 + 16 + 64].ToString(); 
                string gateway = data[offset + 11 + 16 + 64].ToString() + "."
                  + data[offset + 12 + 16 + 64].ToString() + "."
                  + data[offset + 13 + 16 + 64].ToString() + "."
                  + data[offset + 14 + 16 + 64].ToString();
                string dns= data[offset + 15 + 16 + 64].ToString() + "."
                  + data[offset + 16 + 16 + 64].ToString() + "."
                  + data[offset + 17 + 16 + 64].ToString() + "."
                  + data[offset + 18 + 16 + 64].ToString();
                string port = ((UInt16)((data[offset+19+16+64] << 8) | (data[offset+20+16+64]))).ToString();
                string option = data[offset + 21 + 16 + 64].ToString();
                string mac = data[offset + 22 + 16 + 64].ToString();
                if ( clientstate.dev == null)
                    dev = "";
                if (clientstate.dev != null)
                    dev = clientstate.dev;
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + wifiName + "," + wifiPW + "," + ip + "," +
                    mask + "," + gateway + "," + dns + "," + port + "," + option + "," + mac;


            }
            catch
            {
                retStr = clientstate.dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取MQTT主题
        public void GetMQTTTheme(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = clientstate.dev;
            try
            {
                byte[] theme = new byte[16];
                // Sixteen bytes from offset + 3 are decoded with the default code page, untrimmed,
                // and form the only field after flag 1.
                Array.Copy(data, offset + 3, theme, 0, 16);
                string themeStr = Encoding.Default.GetString(theme);
               
                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + themeStr;
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion

        #region 获取MQTT参数
        public void GetMQTT(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = clientstate.dev;
            try
            {
                byte[] en = new byte[32];
                // Two 32-byte text blocks sit at offset + 3 and offset + 35, followed by a
                // big-endian value at offset + 67..68. For example, 0x00 and 0x3C give 60.
                Array.Copy(data, offset + 3, en, 0, 32);
                string environment = Encoding.Default.GetString(en);
                byte[] us = new byte[32];
                Array.Copy(data, offset + 3 + 32, us, 0, 32);
                string user = Encoding.Default.GetString(us);
                string keeplailve= ((UInt16)((data[offset+3 + 64] << 8)|(data[offset+4 + 64]))).ToString();


                retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + environment +"," +user+"," + keeplailve;
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取GPIO数据
        public void GetGpio(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string retStr = "";
            string dev = clientstate.dev;
            try
            {
                // There are three outcomes. 0x01 at offset + 3 reports the next two bytes in
                // decimal, any other value sends -1, and an exception sends -2.
                if (data[offset + 3] == 0x01)
                {
                    retStr = dev + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 4].ToString() + "," + data[offset + 5].ToString();
                }
                else
                {
                    retStr = dev + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch
            {
                retStr = dev + "," + data[offset + 1].ToString("X") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(retStr);
        }
        #endregion
        #region 获取一段字符中的字符段

        /// <summary>
        /// 过滤信息，获取一段字符中的字符段
        /// </summary>
        /// <param name="data"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public string GetRealStr(string data, string start, string end)
        {
            // Both searches start at the beginning of the string. Example: "x$AB,C*7" gives start
            // 1 and end 6 and returns "AB,C". A missing start returns everything before the end
            // marker, while a missing end, or an end before the start, makes Substring throw.
            int data_S = data.IndexOf(start);
            int data_E = data.IndexOf(end);
            string newdata = data.Substring(data_S + 1, (data_E - data_S) - 1);
            return newdata;
        }

        #endregion

        #region 计算出4字节数据转换int

        public static long bytesToInt_TimingTime(byte[] src)
        {

            // Reads four bytes lowest first and returns a long, so the top byte cannot make the
            // result negative. For example, 0x10, 0x27, 0x00, 0x00 gives 10000, and four 0xFF
            // bytes give 4294967295. An array shorter than four bytes throws.
            long value = (long)(src[0] & 0xFF)
                      | ((long)(src[1] & 0xFF) << 8)
                      | ((long)(src[2] & 0xFF) << 16)
                      | ((long)(src[3] & 0xFF) << 24);

            return value;
        }

        #endregion
        //高4位
        public static int getHeight4(Byte data)
        {
            // Keeps the upper nibble shifted down, so 0xA7 gives 10.
            int a = (int)((data & 0xF0) >> 4);
            return a; 
        }
        //低4位
        public static int getLow4(Byte data)
        {
            // Keeps the lower nibble, so 0xA7 gives 7.
            int a = (int)(data & 0x0F);
            return a;
        }
    }
}

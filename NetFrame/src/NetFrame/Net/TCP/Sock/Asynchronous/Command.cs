using System;
using System.Collections.Generic;
using System.Text;
using UHFReader;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// The protocol layer between the transports and the application. PackSelector frames each
    /// request as BB cmd len payload checksum 0D 0A. CommandParsing collects each connection's
    /// bytes, splits them into frames (a machine's frames carry the trailer 7E 7E id0..id3 X) and
    /// hands each reply to its parser, whose lines reach the application through ShowEPC_Event.
    /// </summary>
    public class Command
    {
        /// <summary>
        /// The device type forced on new connections; 99 leaves it to be detected.
        /// </summary>
        public static int DevMode = 99;
        /// <summary>
        /// The keep-alive timer that KeepAlive_Timer starts; every tick sends 0x7E to each live reader.
        /// </summary>
        public System.Timers.Timer time;
        /// <summary>
        /// When on, every sent frame is echoed through Send.
        /// </summary>
        public bool SSCOM_MASK = false;
        public int TestDataIndex = 0;

        private Reader reader;
        private TagsDataParsing tagsParsing;
        private ModuleDataParsing moduleParsing;
        private MachineDataParsing machineParsing;
        private AccessTagsDataHandle accessParsing;
        private SM7DataHandle sm7Parsing;
        private FingerprintAndNfc throughParsing;
        private STM32_Start_Info stm32;
        /// <summary>
        /// Bytes received on each connection that do not yet make a whole frame.
        /// </summary>
        private Dictionary<AsyncSocketState, List<byte>> recvBuffers = new Dictionary<AsyncSocketState, List<byte>>();
        /// <summary>
        /// The last frame PackSelector made for each command byte on each connection, newest last:
        /// replies that share one code are told apart by them.
        /// </summary>
        private Dictionary<AsyncSocketState, List<byte[]>> sentRequests = new Dictionary<AsyncSocketState, List<byte[]>>();

        public Command(Reader reader)
        {
            this.reader = reader;
            time = new System.Timers.Timer();
            time.Enabled = false;
            time.Elapsed += new System.Timers.ElapsedEventHandler(KeepAlive_Elapsed);
            tagsParsing = new TagsDataParsing(reader, this);
            moduleParsing = new ModuleDataParsing(reader, this);
            machineParsing = new MachineDataParsing(reader, this);
            accessParsing = new AccessTagsDataHandle(reader, this);
            sm7Parsing = new SM7DataHandle(reader, this);
            throughParsing = new FingerprintAndNfc(reader, this);
            stm32 = new STM32_Start_Info(this);
        }

        #region 事件
        public class ShowEPCEventArgs : EventArgs
        {
            public string CommandRespond;
            public ShowEPCEventArgs(string CommandRespond)
            {
                this.CommandRespond = CommandRespond;
            }
        }
        public class ReadTagsEventArgs : EventArgs
        {
            public string CommandRespond;
            public ReadTagsEventArgs(string CommandRespond)
            {
                this.CommandRespond = CommandRespond;
            }
        }
        public class LockTagsEventArgs : EventArgs
        {
            public string CommandRespond;
            public LockTagsEventArgs(string CommandRespond)
            {
                this.CommandRespond = CommandRespond;
            }
        }
        /// <summary>
        /// Notice is one of the NoticeType codes; State is the connection it concerns.
        /// </summary>
        public class ReaderNoticeEventArgs : EventArgs
        {
            public string Notice;
            public AsyncSocketState State;
            public ReaderNoticeEventArgs(string Notice, AsyncSocketState State)
            {
                this.Notice = Notice;
                this.State = State;
            }
        }

        /// <summary>
        /// Every line the parsers produce, "readername,command,status,...".
        /// </summary>
        public event EventHandler<ShowEPCEventArgs> ShowEPC_Event;
        /// <summary>
        /// Messages for the application layer: "dev,F3,1" when a reader restarts, and the sent
        /// frames while Reader.IsThroughData_ToolKit is on.
        /// </summary>
        public event EventHandler<ShowEPCEventArgs> AppLayerMsg_Event;
        /// <summary>
        /// The test output: sent frames while SSCOM_MASK is on, and serial detection messages.
        /// </summary>
        public event EventHandler<ShowEPCEventArgs> SSCOM_Event;
        public event EventHandler<ReaderNoticeEventArgs> ReaderNotice_Event;
        public event EventHandler<ReadTagsEventArgs> ReadTags_Event;
        public event EventHandler<LockTagsEventArgs> LockTags_Event;
        public event InformHandle WriteSuccess_Event;
        public event InformHandle WriteFail_Event;
        public event InformHandle StrogeFilter_Event;

        public void showEPC(ShowEPCEventArgs e)
        {
            if (ShowEPC_Event != null)
                ShowEPC_Event(this, e);
        }
        public void showTagsData(ReadTagsEventArgs e)
        {
            if (ReadTags_Event != null)
                ReadTags_Event(this, e);
        }
        public void showLockTagsData(LockTagsEventArgs e)
        {
            if (LockTags_Event != null)
                LockTags_Event(this, e);
        }
        public void WriteSuccess_Tags(EventArgs e)
        {
            if (WriteSuccess_Event != null)
                WriteSuccess_Event(this, e);
        }
        public void WriteFail_Tags(EventArgs e)
        {
            if (WriteFail_Event != null)
                WriteFail_Event(this, e);
        }
        public void StrogeFilter(EventArgs e)
        {
            if (StrogeFilter_Event != null)
                StrogeFilter_Event(this, e);
        }
        public void SendMsgToCallBackMethod(string msg)
        {
            showEPC(new ShowEPCEventArgs(msg));
        }
        public void SendEventMsgToAppLayer(string msg)
        {
            if (AppLayerMsg_Event != null)
                AppLayerMsg_Event(this, new ShowEPCEventArgs(msg));
        }
        public void Send(string msg)
        {
            if (SSCOM_Event != null)
                SSCOM_Event(this, new ShowEPCEventArgs(msg));
        }
        public void TestServer(string msg)
        {
            Send(msg);
        }
        public void SendReaderNotiveMsg(string notice, AsyncSocketState state)
        {
            if (ReaderNotice_Event != null)
                ReaderNotice_Event(this, new ReaderNoticeEventArgs(notice, state));
        }
        #endregion

        #region 心跳
        /// <summary>
        /// Starts the keep-alive every seconds, at least 1.
        /// </summary>
        public void KeepAlive_Timer(int seconds)
        {
            time.Interval = Math.Max(1, seconds) * 1000;
            time.AutoReset = true;
            time.Enabled = true;
        }
        private void KeepAlive_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            reader.KeepAlive();
        }
        #endregion

        #region 打包
        /// <summary>
        /// BB cmd len payload checksum 0D 0A, the checksum being the low byte of the sum of cmd,
        /// len and the payload. Modules and machines take the same frame.
        /// </summary>
        public byte[] PackSelector(AsyncSocketState state, byte[] data, byte cmd)
        {
            byte[] buffer = new byte[data.Length + 6];
            buffer[0] = 0xBB;
            buffer[1] = cmd;
            buffer[2] = (byte)data.Length;
            Array.Copy(data, 0, buffer, 3, data.Length);
            byte check = 0;
            for (int i = 1; i < data.Length + 3; i++)
            {
                check += buffer[i];
            }
            buffer[data.Length + 3] = check;
            buffer[data.Length + 4] = 0x0D;
            buffer[data.Length + 5] = 0x0A;
            if (state != null)
            {
                lock (sentRequests)
                {
                    List<byte[]> sent;
                    if (!sentRequests.TryGetValue(state, out sent))
                    {
                        sent = new List<byte[]>();
                        sentRequests.Add(state, sent);
                    }
                    sent.RemoveAll(f => f[1] == cmd);
                    sent.Add(buffer);
                }
            }
            return buffer;
        }

        /// <summary>
        /// The newest frame sent on the connection with one of the command bytes, or null.
        /// </summary>
        internal byte[] LastRequest(AsyncSocketState state, params byte[] cmds)
        {
            lock (sentRequests)
            {
                List<byte[]> sent;
                if (!sentRequests.TryGetValue(state, out sent))
                    return null;
                return sent.FindLast(f => Array.IndexOf(cmds, f[1]) >= 0);
            }
        }
        #endregion

        #region 解析
        /// <summary>
        /// Adds the bytes to the connection's buffer and dispatches every whole frame in it; a
        /// partial frame waits for the next bytes. Text between frames goes to the restart check.
        /// Nothing is done while the device type is still being detected, because detection hands
        /// the same bytes on again.
        /// </summary>
        public void CommandParsing(byte[] data, AsyncSocketState state)
        {
            if (data == null || data.Length == 0 || state == null || state.dev_mode == -1)
            {
                return;
            }
            if (state.dev == null)
            {
                state.dev = "";
            }
            List<byte> buffer;
            lock (recvBuffers)
            {
                if (!recvBuffers.TryGetValue(state, out buffer))
                {
                    buffer = new List<byte>();
                    recvBuffers.Add(state, buffer);
                }
            }
            lock (buffer)
            {
                // The same cap as the detection buffer: a stream that never makes a frame is dropped.
                if (buffer.Count + data.Length > 102400)
                {
                    buffer.Clear();
                }
                buffer.AddRange(data);
                StringBuilder text = new StringBuilder();
                List<byte[]> frames = new List<byte[]>();
                int used = SplitFrames(buffer, state, frames, text);
                buffer.RemoveRange(0, used);
                if (text.Length > 0)
                {
                    stm32.UpdateAsciiStr(state, text.ToString());
                    if (stm32.RecvDataAsciiStr.Length > 1024)
                        stm32.ClearRecvDataAsciiStr();
                }
                foreach (byte[] frame in frames)
                {
                    try
                    {
                        Dispatch(frame, state);
                    }
                    catch (Exception ex)
                    {
                        TestServer(state.dev + ",FF,Error," + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many bytes of buffer were used. A frame is 0xBB, cmd, len, len payload bytes,
        /// the checksum and CR LF; 7E 7E and five more bytes after it are a machine's trailer,
        /// which stays on the frame for a machine and is dropped for a module. A 0xBB whose CR LF
        /// is not where its length puts it is taken as data.
        /// </summary>
        private int SplitFrames(List<byte> buffer, AsyncSocketState state, List<byte[]> frames, StringBuilder text)
        {
            int i = 0;
            while (i < buffer.Count)
            {
                if (buffer[i] != 0xBB)
                {
                    byte b = buffer[i];
                    if ((b >= 0x20 && b < 0x7E) || b == 0x0D || b == 0x0A)
                        text.Append((char)b);
                    i++;
                    continue;
                }
                if (buffer.Count - i < 3)
                    break;
                int end = i + buffer[i + 2] + 6;
                if (buffer.Count < end)
                {
                    // Its CR is already in and wrong: this 0xBB was data.
                    if (buffer.Count > end - 2 && buffer[end - 2] != 0x0D)
                    {
                        i++;
                        continue;
                    }
                    break;
                }
                if (buffer[end - 2] != 0x0D || buffer[end - 1] != 0x0A)
                {
                    i++;
                    continue;
                }
                bool trailer = false;
                if (buffer.Count > end && buffer[end] == 0x7E)
                {
                    if (buffer.Count < end + 2)
                        break;
                    if (buffer[end + 1] == 0x7E)
                    {
                        if (buffer.Count < end + 7)
                            break;
                        trailer = true;
                    }
                }
                else if (state.dev_mode == DevTypes.Machine && buffer.Count == end)
                {
                    // A machine's frame ends with its trailer: wait for it.
                    break;
                }
                if (trailer && state.dev_mode == DevTypes.Machine)
                {
                    frames.Add(buffer.GetRange(i, end + 7 - i).ToArray());
                    SetDevID(buffer.GetRange(end + 2, 4).ToArray(), state);
                }
                else
                {
                    frames.Add(buffer.GetRange(i, end - i).ToArray());
                }
                i = trailer ? end + 7 : end;
            }
            return i;
        }

        /// <summary>
        /// Hands one frame to the parser for its reply code, the request's command byte with the
        /// top bit set. Where requests share a reply code, the sub-command the reply echoes in
        /// frame[3] or the last request sent tells them apart. Replies that no parser handles
        /// give no line.
        /// </summary>
        private void Dispatch(byte[] frame, AsyncSocketState state)
        {
            int len = frame.Length;
            byte[] request;
            switch (frame[1])
            {
                case 0x8A:
                    moduleParsing.GetHardVersion(frame, 0, len, state);
                    break;
                case 0x8B:
                    moduleParsing.GetFirmVersion(frame, 0, len, state);
                    break;
                case 0x8C:
                    moduleParsing.GetPower(frame, 0, len, state);
                    break;
                case 0x8D:
                    moduleParsing.GetFrequencyPoint(frame, 0, len, state);
                    break;
                case 0x8E:
                    moduleParsing.GetRFLinkRespond(frame, 0, len, state);
                    break;
                case 0x8F:
                    moduleParsing.GetCarrierRespond(frame, 0, len, state);
                    break;
                case 0x90:
                    moduleParsing.GetWorkAnt(frame, 0, len, state);
                    break;
                case 0x91:
                    moduleParsing.GetFrequencyArea(frame, 0, len, state);
                    break;
                case 0x92:
                    moduleParsing.GetTemperature(frame, 0, len, state);
                    break;
                case 0x93:
                    machineParsing.GetGpio(frame, 0, len, state);
                    break;
                case 0x94:
                    moduleParsing.GetGen2(frame, 0, len, state);
                    break;
                case 0x95:
                    // 00 is the read/write timeout, 01 the 9200 RSSI filter; then 01 get, 00 set.
                    if (frame[3] == 0x00 && frame[4] == 0x01)
                        moduleParsing.GET_READ_WRITE_TIMEOUT_RESPOND(frame, 0, len, state);
                    else if (frame[3] == 0x00)
                        moduleParsing.SET_READ_WRITE_TIMEOUT_RESPOND(frame, 0, len, state);
                    else if (frame[3] == 0x01 && frame[4] == 0x01)
                        moduleParsing.GET_9200_RSSI_RESPOND(frame, 0, len, state);
                    else if (frame[3] == 0x01)
                        moduleParsing.SET_9200_RSSI_RESPOND(frame, 0, len, state);
                    break;
                case 0x97:
                    // StartMultiTagsUser asks with 8 or 9 payload bytes, the other inventories with 2 or 6.
                    request = LastRequest(state, 0x17);
                    if (request != null && request[2] >= 8)
                        tagsParsing.MULTI_TAGS_USER_RESPOND(frame, 0, len, state);
                    else if (state.dev_mode == DevTypes.Machine)
                        tagsParsing.Get_Multi_EPC_DATA(frame, 0, len, state);
                    else
                        tagsParsing.Get_Module_Multi_EPC_DATA(frame, 0, len, state);
                    break;
                case 0x99:
                    accessParsing.ReadTags(frame, 0, len, state);
                    break;
                case 0x9A:
                    accessParsing.WriteTags(frame, 0, len, state);
                    break;
                case 0x9B:
                    accessParsing.LockTags(frame, 0, len, state);
                    break;
                case 0x9C:
                    accessParsing.KillTags(frame, 0, len, state);
                    break;
                case 0x9E:
                case 0xA0:
                    moduleParsing.GetWorkTimeAndIntervelTime(frame, 0, len, state);
                    break;
                case 0xA1:
                    // GetRflink asks with no payload; SetfastID's one-byte request is only acknowledged.
                    request = LastRequest(state, 0x21);
                    if (request != null && request[2] == 0)
                        moduleParsing.GetRFLinkRespond(frame, 0, len, state);
                    break;
                case 0xA2:
                    moduleParsing.GetFastID(frame, 0, len, state);
                    break;
                case 0xA7:
                    moduleParsing.SetQt(frame, 0, len, state);
                    break;
                case 0xAA:
                    moduleParsing.GetTagfocus(frame, 0, len, state);
                    break;
                case 0xAB:
                    machineParsing.GetCommunicationInfo(frame, 0, len, state);
                    break;
                case 0xAE:
                    moduleParsing.FRAME_CMD_SET_SPLITTER_MODE_RSPOND(frame, 0, len, state);
                    break;
                case 0xAF:
                    moduleParsing.FRAME_CMD_GET_SPLITTER_MODE_RSPOND(frame, 0, len, state);
                    break;
                case 0xB0:
                    moduleParsing.FRAME_CMD_SET_SPLITTER_TIME_RSPOND(frame, 0, len, state);
                    break;
                case 0xB1:
                    moduleParsing.FRAME_CMD_GET_SPLITTER_TIME_RSPOND(frame, 0, len, state);
                    break;
                case 0xB2:
                    moduleParsing.FRAME_CMD_SET_SPLITTER_POWER_RSPOND(frame, 0, len, state);
                    break;
                case 0xB4:
                    machineParsing.GetWorkMode(frame, 0, len, state);
                    break;
                case 0xB5:
                    moduleParsing.FRAME_CMD_GET_SPLITTER_POWER_RSPOND(frame, 0, len, state);
                    break;
                case 0xB9:
                    machineParsing.GetMACDev(frame, 0, len, state);
                    break;
                case 0xBB:
                    machineParsing.GetSIM(frame, 0, len, state);
                    break;
                case 0xC1:
                    machineParsing.GetWifi(frame, 0, len, state);
                    break;
                case 0xC4:
                    // GetEPC's reply, or through data under the code FingerprintAndNfc names.
                    request = LastRequest(state, 0x44, 0x55);
                    if (request != null && request[1] == 0x44)
                        machineParsing.GetContrastEPC(frame, 0, len, state);
                    else
                        throughParsing.Get_ThroughData_Respond(frame, 0, len, state);
                    break;
                case 0xC6:
                    machineParsing.GetMQTT(frame, 0, len, state);
                    break;
                case 0xC8:
                    machineParsing.GetMQTTTheme(frame, 0, len, state);
                    break;
                case 0xD1:
                    machineParsing.ExtendCmdHandle(frame, 0, len, state);
                    break;
                case 0xD3:
                    moduleParsing.GetAntPercentage(frame, 0, len, state);
                    break;
                case 0xD5:
                    throughParsing.Get_ThroughData_Respond(frame, 0, len, state);
                    break;
                case 0xD6:
                    if (frame[3] == 0x00)
                        machineParsing.Read_NetName_Respond(frame, 0, len, state);
                    else if (frame[3] == 0x01)
                        machineParsing.Write_NetName_Respond(frame, 0, len, state);
                    break;
                case 0xD7:
                    machineParsing.BYD_ID_RESPOND(frame, 0, len, state);
                    break;
                case 0xD8:
                    machineParsing.BYD_TAGS_CONTENT_RESPOND(frame, 0, len, state);
                    break;
                case 0xD9:
                    sm7Parsing.SM7_MODULE_RESPOND(frame, 0, len, state);
                    break;
                case 0xF6:
                    // The sensor kind is the function number of the last 0xF6 request.
                    request = LastRequest(state, 0xF6);
                    if (request != null && request[3] == 0x20)
                        tagsParsing.READ_SENSOR_RFM_TAGS_RESPOND(frame, 0, len, state);
                    else if (request != null && request[3] == 0x30)
                        tagsParsing.READ_SENSOR_NMV2D_TAGS_RESPOND(frame, 0, len, state);
                    else
                        tagsParsing.READ_SENSOR_LTU_TAGS_RESPOND(frame, 0, len, state);
                    break;
                case 0xFA:
                    moduleParsing.DownData(frame, 0, len, state);
                    break;
                case 0xFD:
                    machineParsing.SHAKE_HANDS_RESPOND(frame, 0, len, state);
                    break;
                case 0xFE:
                    // 0xFE | 0x80 is 0xFE; sub-command 82 is GetModuleVersion_9200.
                    if (frame[3] == 0x82)
                        moduleParsing.Get_ModuleVersion_9200(frame, 0, len, state);
                    break;
            }
        }
        #endregion

        #region 设备号
        /// <summary>
        /// Finds the first machine frame in Data, a frame followed by 7E 7E, and takes the four
        /// bytes after 7E 7E as the reader's id.
        /// </summary>
        public void GetClientDevID(byte[] Data, AsyncSocketState state)
        {
            for (int i = 0; i + 2 < Data.Length; i++)
            {
                if (Data[i] != 0xBB)
                    continue;
                int end = i + Data[i + 2] + 6;
                if (end + 5 < Data.Length && Data[end - 2] == 0x0D && Data[end - 1] == 0x0A
                    && Data[end] == 0x7E && Data[end + 1] == 0x7E)
                {
                    byte[] id = new byte[4];
                    Array.Copy(Data, end + 2, id, 0, 4);
                    SetDevID(id, state);
                    return;
                }
            }
        }

        /// <summary>
        /// A new id is registered in the device table and announced with notice "2".
        /// </summary>
        private void SetDevID(byte[] id, AsyncSocketState state)
        {
            string dev = ToHexString(id);
            if (dev == state.dev)
                return;
            state.dev = dev;
            reader.Register(state);
            SendReaderNotiveMsg(NoticeType.GetReaderDev, state);
        }
        #endregion

        #region 连接
        /// <summary>
        /// A client connection has closed (its state is already "NG"): notice "1", and the
        /// device table drops it.
        /// </summary>
        public void CheckServerClose(AsyncSocketState state)
        {
            SendReaderNotiveMsg(NoticeType.DisConnect, state);
            ForgetBuffer(state);
            reader.UpdataInformation();
        }

        /// <summary>
        /// After the serial port closes: its entries leave the device table.
        /// </summary>
        public void RemoveSerialClient()
        {
            List<AsyncSocketState> clients = reader.GetClientInfo();
            lock (clients)
            {
                for (int i = clients.Count - 1; i >= 0; i--)
                {
                    if (clients[i].types == connect.com)
                    {
                        ForgetBuffer(clients[i]);
                        clients.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// After the server closes: drops what was kept for its connections.
        /// </summary>
        public void RemoveNetClient()
        {
            List<AsyncSocketState> closed = new List<AsyncSocketState>();
            lock (recvBuffers)
            {
                closed.AddRange(recvBuffers.Keys);
            }
            lock (sentRequests)
            {
                closed.AddRange(sentRequests.Keys);
            }
            foreach (AsyncSocketState state in closed)
            {
                if (state.TCP_Type == "server")
                    ForgetBuffer(state);
            }
        }

        private void ForgetBuffer(AsyncSocketState state)
        {
            lock (recvBuffers)
            {
                recvBuffers.Remove(state);
            }
            lock (sentRequests)
            {
                sentRequests.Remove(state);
            }
        }

        /// <summary>
        /// Sends Reader.Send_IOServer_Cmd, as it is, to every live server this library dialled.
        /// </summary>
        public void SendCmd_IOServer()
        {
            byte[] frame = reader.Send_IOServer_Cmd;
            if (frame == null)
                return;
            List<AsyncSocketState> clients = reader.GetClientInfo();
            lock (clients)
            {
                foreach (AsyncSocketState state in clients)
                {
                    if (state.state != "NG" && (state.TCP_Type == "client" || state.TCP_Type == "client_v2"))
                        reader.Send(state, frame);
                }
            }
        }
        #endregion

        #region 转换
        /// <summary>
        /// Hex text to bytes, spaces removed: "" gives no bytes.
        /// </summary>
        public byte[] StrToHexByte(string hexString)
        {
            return Conversion.strToToHexByte(hexString);
        }

        /// <summary>
        /// Each element is a decimal byte: "192.168.1.10".Split('.') gives {192, 168, 1, 10}.
        /// </summary>
        public byte[] StrarrayToBytearray(string[] strArray)
        {
            byte[] bytes = new byte[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                bytes[i] = Convert.ToByte(strArray[i]);
            }
            return bytes;
        }

        public string ToHexString(byte[] bytes)
        {
            return Conversion.byteToHexStr(bytes);
        }
        #endregion
    }
}

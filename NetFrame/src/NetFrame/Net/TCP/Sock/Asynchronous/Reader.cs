/*
 * Builds command frames for RFID readers and attached modules, and sends them over whichever link
 * a connection uses: a TCP server, a serial port, or one of two TCP client types, with every
 * connection tracked in a shared DeviceInformationTable. Most public methods lay out a payload and
 * hand it to Command.PackSelector with a command byte and the target AsyncSocketState. The
 * resulting frame goes to Send, which first mirrors it to the application layer through
 * SendToSSCOM and then routes it by the state's connection type and TCP_Type; the method returns
 * ErrorNum.SEND_OK or SEND_FAILE. Overloads without a state walk devinfo._clients and repeat the
 * call for each connection. The _ReturnValue variants block, polling a result field that the
 * Command event handlers registered in the constructor fill in. A few methods build whole frames
 * by hand, and the fingerprint, NFC and batch upload helpers wrap a module frame in a two-byte
 * prefix before packing it with command 0x55.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using NetFrame.Net.TCP.Sock.Asynchronous;
using System.Net;
using System.IO.Ports;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// One Reader owns the transports and the single Command object they all share. Callers choose
    /// a target by passing an AsyncSocketState taken from GetClientInfo or GetClientInfos, or they
    /// use the stateless overloads, which loop over every entry.
    /// </summary>
    public class Reader
    {

        /// <summary>
        /// Created by ServerStart, and replaced on each call. Send and StorageRespond use it for
        /// states whose TCP_Type is "server", and CmdHelper_NG_Client calls it directly, so that
        /// path needs ServerStart to have run first.
        /// </summary>
        private AsyncSocketTCPServer tcpserver;
        /// <summary>
        /// Receive dispatcher built on the shared Command in the constructor. ServerStart and
        /// ComStart attach it to each new server or serial port through BindMethod.
        /// </summary>
        private EventRecive recvmessage;
        /// <summary>
        /// Set by ComStart. Send calls SendBuff on it with no null check, so sending to a com state
        /// before ComStart throws inside Send, is caught there, and returns false.
        /// </summary>
        private ComSR Serial;
        /// <summary>
        /// Shared connection table. Its _clients list is handed out by GetClientInfo and is the
        /// object the broadcast overloads lock while they iterate.
        /// </summary>
        private DeviceInformationTable devinfo;
        /// <summary>
        /// First-version client. Each ConnectToServer call creates a new instance, and Send uses it
        /// for states whose TCP_Type is "client".
        /// </summary>
        private AsyncSocketTCPClient tcpclient;
        /// <summary>
        /// Created once in the constructor. It addresses servers by ip and port, so one instance
        /// serves every "client_v2" entry in the table.
        /// </summary>
        private AsyncSocketTCPClient_V2 tcpClient_V2;
        /// <summary>
        /// Public because callers subscribe to its events. PackSelector, the reply events, the
        /// keepalive timer and the time timer all live on this one object.
        /// </summary>
        public Command cmd;
        /// <summary>
        /// Filled by IOServerHandle immediately before it calls cmd.SendCmd_IOServer.
        /// </summary>
        public byte[] Send_IOServer_Cmd;
        public byte[] Send_WebSocketServer_Cmd;
        /// <summary>
        /// Used as a 20 ms pause between the carrier query and the carrier set. WriteBatchTag also
        /// uses this same value as the number of entries in every packet except the last.
        /// </summary>
        private const int SleepTime = 20;
        /// <summary>
        /// net_state and com_state record which transports are open. Each close path checks the
        /// other flag, so cmd.time is switched off only when neither the server nor the serial port
        /// remains open.
        /// </summary>
        private bool net_state = false;
        public bool com_state = false;
        public bool isScrambleTagState = false;
        public bool Is_ReadAndWrite_Tags_ReturnValue    = false;
        /// <summary>
        /// Reply slots. WriteSuccess/WriteFail, GetReadTagsData and GetLockTagsData write them, and
        /// the _ReturnValue methods clear one to "" before sending and poll it until it changes.
        /// </summary>
        private string writeresult = "";
        private string readresult = "";
        private string lockresult = "";
        /// <summary>
        /// Returned unchanged by Get_SDK.
        /// </summary>
        private string SDK_Version = "2022.12.30";
        public bool IsThroughData_ToolKit = false;
        /// <summary>
        /// Entry count of the last WriteBatchTag packet. GetSumPack writes it, so WriteBatchTag
        /// must call GetSumPack before it reads this value.
        /// </summary>
        private int Sum = 0;
        /// <summary>
        /// Counts polling passes, not milliseconds. Each pass sleeps 5 ms, so the default 900 waits
        /// at least 4.5 s before a _ReturnValue call gives up with "-5"; UpdateTimeOut changes it.
        /// </summary>
        private int timeout = 900;
        /// <summary>
        /// Set to the FinTypes query code by the fingerprint-module info reads (version, serial
        /// number, module ID and so on) just before each frame is sent.
        /// </summary>
        public byte LastCmdByte = 0;

        /// <summary>
        /// Scratch storage for GetUserData. It is cleared at the start and at the end of every
        /// call, so it holds nothing between calls.
        /// </summary>
        private List<byte[]> list_user = new List<byte[]>();
        private int list_len = 0;
        /// <summary>
        /// Framed template pieces built by UpLoad_Template when there is more than one entry. Only
        /// the piece at UploadTempDataSendIndex is sent inside that method, and the rest stay here.
        /// </summary>
        public List<byte[]> list_UploadTempData = new List<byte[]>();
        /// <summary>
        /// Index of the next piece in list_UploadTempData to send. UpLoad_Template resets it to 0,
        /// then advances it to 1 after sending the first piece.
        /// </summary>
        public int UploadTempDataSendIndex = 0;





        /// <summary>
        /// Order matters: Command must exist first, because EventRecive, DeviceInformationTable and
        /// the V2 client all receive it. The event subscriptions are made last. The server, serial
        /// port and V1 client are created only when their start or connect method is called.
        /// </summary>
        public Reader()
        {
            cmd = new Command(this);
            recvmessage = new EventRecive(cmd);
            devinfo = new DeviceInformationTable(cmd);
            tcpClient_V2 = new AsyncSocketTCPClient_V2(this,devinfo, cmd);
            EVENT_WriteTags();
        }
        /// <summary>
        /// Each call adds another set of handlers to the Command events, so a second call makes
        /// every reply write its slot twice. The method always returns true.
        /// </summary>
        public bool EVENT_WriteTags()
        {
            cmd.WriteSuccess_Event += new InformHandle(WriteSuccess);
            cmd.WriteFail_Event += new InformHandle(WriteFail);
            cmd.ReadTags_Event   += new EventHandler<Command.ReadTagsEventArgs>(GetReadTagsData);
            cmd.LockTags_Event   += new EventHandler<Command.LockTagsEventArgs>(GetLockTagsData);
            return true;
        }
        /// <summary>
        /// Write replies only mark success or failure. The reply contents are not kept, and
        /// WriteTags_ReturnValue returns whichever constant was stored.
        /// </summary>
        public void WriteSuccess(object sender, EventArgs e)
        {
            writeresult = ErrorNum.SEND_OK;
        }
        public void WriteFail(object sender, EventArgs e)
        {
            writeresult = ErrorNum.SEND_FAILE;
        }
        /// <summary>
        /// Stores the reply text raised through Command.ReadTags_Event. ReadTags_ReturnValue stops
        /// polling as soon as this makes readresult non-empty.
        /// </summary>
        public void GetReadTagsData(object sender, Command.ReadTagsEventArgs e) 
        { 
            readresult = e.CommandRespond;
        }
        /// <summary>
        /// Same pattern as GetReadTagsData, for the lockresult slot polled by LockTags_ReturnValue.
        /// </summary>
        public void GetLockTagsData(object sender, Command.LockTagsEventArgs e)
        {
            lockresult = e.CommandRespond;
        }
        /// <summary>
        /// tcp 自动启动
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool ServerStart(IPAddress IP,int port)
        {
            // Builds a fresh server with a 1024 buffer size and replaces any earlier reference.
            // The method returns true whatever Start does, unless Start throws.
            tcpserver = new AsyncSocketTCPServer(IP, port, 1024, devinfo, cmd);
            tcpserver.Start();
            if (recvmessage != null)
            {
                 // Attaches the receive dispatcher to the new server, so its incoming data goes
                 // through the same EventRecive as the serial port.
                 recvmessage.BindMethod(tcpserver);
            }
            // Marks the network side open. SerialPortClose and SendDataToSerialError read this
            // flag before they stop cmd.time.
            net_state = true;
            return true;
        }
        /// <summary>
        /// com open
        /// </summary>>
        /// <returns></returns>
        public bool ComStart(string portName, int baudRate, int dataBits, Parity parity, StopBits stopbits)
        {
            // The port object gets the shared table, the Command and this Reader, like the other
            // transports.
            Serial = new ComSR(portName, baudRate, dataBits, parity, stopbits, devinfo, cmd, this);
            if (recvmessage != null)
            {
                // Binding happens before PortOpen, so the dispatcher is already attached when the
                // port opens.
                recvmessage.BindMethod(Serial);
            }
            Serial.PortOpen();
            // Set unconditionally after PortOpen, and the method always returns true.
            com_state = true;
            return true;
        }

        /// <summary>
        /// 关闭服务器
        /// </summary>
        /// <returns>是否关闭成功</returns>
        public bool ServerClose()
        {
            // When no server was ever started, only RemoveNetClient runs, and the method still
            // returns true.
            if (tcpserver != null)
            {
                tcpserver.Dispose();
                tcpserver.CloseAllNetClient();
                net_state = false;
                if (!com_state)
                {
                    // The timer is stopped only when the serial side is also closed, because both
                    // transports share cmd.time.
                    cmd.time.Enabled = false;
                }
            }
            // Runs even when tcpserver is null, so Command's net clients are removed in every
            // case.
            cmd.RemoveNetClient();
            
            return true;
        }
        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns>是否关闭成功</returns>
        public bool SerialPortClose()
        {
            // When ComStart was never called, the port close is skipped, but RemoveSerialClient
            // below still runs.
            if (Serial != null)
            {
                Serial.PortClose();
                com_state = false;
                if (!net_state)
                {
                    // Mirror of ServerClose: the shared timer stops only if the network side is
                    // not open.
                    cmd.time.Enabled = false;
                }
            }
            cmd.RemoveSerialClient();
            return true;
        }
        /// <summary>
        /// 连接服务器（作为客户端）
        /// </summary>
        /// <param name="ServerIp">服务器IP</param>
        /// <param name="ServerPort">服务器端口</param>
        /// <returns>是否连接成功</returns>
        public bool ConnectToServer(string ServerIp, int ServerPort)
        {
            // Each call builds a new V1 client, and DisConnectToServer then acts on the most
            // recent one. The result is whatever the client's ConnectToServer returns.
            tcpclient = new AsyncSocketTCPClient(devinfo, cmd);
            bool a = tcpclient.ConnectToServer(ServerIp, ServerPort);
            return a;
        }
        /// <summary>
        /// 断开连接服务器
        /// </summary>
        /// <returns>是否断开成功</returns>
        public bool DisConnectToServer()
        {
            // Acts on the client created by the last ConnectToServer call.
            bool a = tcpclient.DisConnectToServer();
            return a;
        }
        /// <summary>
        /// 连接服务器（作为客户端）
        /// </summary>
        /// <param name="ServerIp">服务器IP</param>
        /// <param name="ServerPort">服务器端口</param>
        /// <returns>是否连接成功</returns>
        public bool ConnectToServer_V2(string ServerIp, int ServerPort,bool isReconnection)
        {
            // Stays false when a matching entry already exists or when anything throws, so callers
            // cannot tell those two cases apart from the result alone.
            bool a = false;
            try
            {
                List<AsyncSocketState> list = new List<AsyncSocketState>();

                bool isEx = false;
                // Looks for an entry with the same address and port. The port is compared as text,
                // so ServerPort 5000 matches an entry whose port is "5000".
                for (int i = 0; i < devinfo._clients.Count; i++)
                {
                    if (devinfo._clients[i].ip_addr == ServerIp && devinfo._clients[i].port == ServerPort.ToString())
                    {
                        // A match blocks a new connection if it is still live (state not "NG") or
                        // if it is marked for reconnection. A dead entry with IsReconnection false
                        // does not block.
                        if (devinfo._clients[i].state != "NG" || devinfo._clients[i].IsReconnection == true)
                        {
                            isEx = true;
                        }

                    }
                }
                if (!isEx)
                {
                    // Only reached when no live or reconnecting duplicate exists. The V2 client's
                    // own result becomes the return value.
                    a = tcpClient_V2.ConnectToServer(ServerIp, ServerPort, isReconnection);
                }
            }
            catch (Exception)
            {
                // Any exception from the scan or from the connect attempt is turned into false.
                a = false;
            }
            return a;
        }
        public bool DisConnectToServer_V2(AsyncSocketState state)
        {
            // Stays false for any TCP_Type other than "client_v2", so server and V1 client states
            // are never disconnected here.
            bool a = false;
            if (state.TCP_Type == "client_v2")
            {
                // A live entry is disconnected by address and port through the V2 client.
                if (state.state != "NG")
                {
                    a = tcpClient_V2.DisConnectToServer(state.ip_addr, state.port);
                }
                else
                {
                    // A dead entry that is waiting to reconnect is stopped by clearing its flag,
                    // and that counts as success. A dead entry that is not reconnecting returns
                    // false.
                    if (state.IsReconnection)
                    {
                        state.IsReconnection = false;
                        a = true;
                    }
                    else
                        a = false;
                }
                
            }
            return a;
        }
        public bool DisConnectToServer_V2()
        {
            // Stays false only when something throws. Per-entry disconnect results are not
            // checked.
            bool a = false;
            try
            {
                List<AsyncSocketState> list = new List<AsyncSocketState>();
                for (int i = 0; i < devinfo._clients.Count; i++)
                {
                    // Every entry whose type is net is passed to the V2 client, whatever its
                    // TCP_Type.
                    if(devinfo._clients[i].types == connect.net)
                    {
                        tcpClient_V2.DisConnectToServer(devinfo._clients[i].ip_addr, devinfo._clients[i].port);                   
                    }
                }
                // Refreshes the table once all disconnects have been issued.
                devinfo.Update();
                a = true;
            }
            catch (Exception)
            {
                a = false;
            }
            return a;
        }

        /// <summary>
        /// 更新配置信息
        /// </summary>
        /// <returns>更新是否成功</returns>
        public int UpdataInformation()
        {

            // Refreshes the device table and always returns 0.
            devinfo.Update();
            return 0;
        }
        public string Get_SDK()
        {
            return SDK_Version;
        }
        public void SetDevType(int ModeType) 
        {
            // DevMode is static on Command, so this changes the mode for every Reader in the
            // process, not only this one.
            Command.DevMode = ModeType;
        }
        /// <summary>
        /// 发送数据储存
        /// </summary>
        /// <param name="state"></param>
        /// <param name="command"></param>
        public void StorageRespond(AsyncSocketState state, byte[] command)
        {
            // Same routing as Send, but it returns nothing and swallows every exception. It also
            // null-checks Serial, which Send does not.
            try
            {
                // The mirror copy goes to the application layer before the frame is sent, so it
                // appears even when the send itself fails.
                SendToSSCOM(state, command);

                if (state.types == connect.com)
                {
                    // A com state with no open serial port is skipped silently.
                    if (Serial != null)
                        Serial.SendBuff(command);
                }
                else if (state.types == connect.net)
                {
                    if (state.TCP_Type == "server")
                    {
                        // Server-side connections are written through the server that owns their
                        // socket.
                        tcpserver.Send(state, command);
                    }
                    else if (state.TCP_Type == "client" && state.state != "NG")
                    {
                        // V1 and V2 client states are skipped once their state is "NG".
                        tcpclient.SendMsg(command);
                    }
                    else if (state.TCP_Type == "client_v2" && state.state != "NG")
                    {
                        // V2 connections are addressed by the state's ip_addr and port, not by the
                        // state object.
                        tcpClient_V2.SendData(state.ip_addr, state.port, command);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="state"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public bool Send(AsyncSocketState state, byte[] command)
        {
            // Starts true, so a net send that is skipped because the state is "NG", or that has an
            // unknown TCP_Type, still reports success. Only a serial failure or an exception makes
            // it false.
            bool flag = true;
            try
            {
                // Mirrors the outgoing bytes to the application layer before routing them.
                SendToSSCOM(state, command);

                if (state.types == connect.com)
                {
                    // Only the serial path returns a real success value; the network calls below
                    // return nothing to check.
                    flag = Serial.SendBuff(command);
                }
                else if (state.types == connect.net)
                {
                    if (state.TCP_Type == "server")
                    {
                        // Any exception from the chosen transport is caught below and turns the
                        // result into false.
                        tcpserver.Send(state, command);
                    }
                    else if (state.TCP_Type == "client" && state.state != "NG")
                    {
                        tcpclient.SendMsg(command);
                    }
                    else if (state.TCP_Type == "client_v2" && state.state != "NG")
                    {
                        tcpClient_V2.SendData(state.ip_addr, state.port, command);
                    }
                }

            }
            catch (Exception)
            {
                // Every caller that maps false to ErrorNum.SEND_FAILE ends up here for exceptions
                // too, including a null Serial.
                flag = false;
            }
            return flag;
        }
        /// <summary>
        /// 发送数据错误
        /// </summary>
        /// <param name="state"></param>
        public void SendDataToSerialError(AsyncSocketState state)
        {
            // When Serial was never created, the table entry stays, and only RemoveSerialClient
            // runs.
            if (Serial != null)
            {
                // Removes the failing device from the table before the serial flag is cleared.
                devinfo.DeleteDevice(state);
                com_state = false;
                if (!net_state)
                {
                    cmd.time.Enabled = false;
                }
            }
            // Runs whether or not Serial exists, as in SerialPortClose.
            cmd.RemoveSerialClient();
        }
        /// <summary>
        /// 发送数据错误
        /// </summary>
        /// <param name="state"></param>
        public void CmdHelper_NG_Client(AsyncSocketState state)
        {
            // Closes the server-side socket for this state first, then lets the table record the
            // change. It needs ServerStart to have run.
            tcpserver.Close(state);
            devinfo.ChangedValue(state);
        }

        /// <summary>
        /// 获取客户端列表(新连接的client 阅读器)
        /// </summary>
        /// <returns></returns>
        public List<AsyncSocketState> GetClientInfo()
        {
            // Returns the live list, not a copy. Callers see later changes, and they share it with
            // the code that locks it while iterating.
            return devinfo._clients;
        }
        /// <summary>
        /// 获取客户端列表(排除NG的Net client)
        /// </summary>
        /// <returns></returns>
        public List<AsyncSocketState> GetClientInfos()
        {
            // Builds a new list each call. Net entries whose state is "NG" are dropped, and every
            // non-net entry is kept.
            List<AsyncSocketState> list = new List<AsyncSocketState>();
            for (int i = 0; i < devinfo._clients.Count; i++)
            {
                if (devinfo._clients[i].types == connect.net)
                {
                    if (devinfo._clients[i].state != "NG")
                    {
                        list.Add(devinfo._clients[i]);
                    }
                }
                else
                {
                    // Serial and other non-net entries are kept whatever their state.
                    list.Add(devinfo._clients[i]);
                }
            }
            return list;
        }
        public void IOServerHandle(byte[] command)
        {
            // The command bytes are passed through the public field, which must be set before
            // SendCmd_IOServer runs.
            Send_IOServer_Cmd = command;
            cmd.SendCmd_IOServer();
        }


        //主动向应用层发送发送报文
        public void SendToSSCOM(AsyncSocketState state, byte[] command)
        {
            // With the mask on, every outgoing frame also produces a numbered comma-separated line
            // with device, "FF", "Send", the frame in hex, a test index and the current time.
            if (cmd.SSCOM_MASK)
            {
                // The counter lives on Command, so the numbering continues across every
                // connection.
                cmd.TestDataIndex++;
                string Datetime = state.dev + ",FF,Send," + Conversion.byteToHexStr_EPC(command) + ",[测试序号" + cmd.TestDataIndex.ToString() + "],"
                                    + Conversion.NowTime();
                cmd.Send(Datetime);
            }
            // This check is independent of SSCOM_MASK, so with both on, a frame produces two
            // messages.
            if (IsThroughData_ToolKit)
            {
                // The toolkit line has the same first four fields, with no test index or time.
                string Datetime = state.dev + ",FF,Send," + Conversion.byteToHexStr_EPC(command);
                cmd.SendEventMsgToAppLayer(Datetime);
            }
        }




        /// <summary>
        /// 串口模式首次关闭载波
        /// </summary>
        /// <returns></returns>
        public void C2First(AsyncSocketState WorkingReader)
        {
            // Queries the carrier, waits SleepTime (20 ms), then sends SetCarrier with 1.
            // UpdateFirst performs the identical steps.
            GetCarrier(WorkingReader);
            Thread.Sleep(SleepTime);
            SetCarrier(WorkingReader, 1);
        }
        /// <summary>
        /// 串口模式所有操作完成，打开载波
        /// </summary>
        /// <returns></returns>
        public void C2End(AsyncSocketState WorkingReader, int delay)
        {
            // Waits the caller's delay in milliseconds before the query, then 20 ms more before
            // SetCarrier with 0. UpdateEnd is identical.
            Thread.Sleep(delay);
            GetCarrier(WorkingReader);
            Thread.Sleep(SleepTime);
            SetCarrier(WorkingReader, 0);
        }
        /// <summary>
        /// 串口模式读写或者锁的操作，首次关闭载波
        /// </summary>
        /// <returns></returns>
        public void UpdateFirst(AsyncSocketState WorkingReader)
        {
            // Same three steps as C2First. The send results are ignored.
            GetCarrier(WorkingReader);
            Thread.Sleep(SleepTime);
            SetCarrier(WorkingReader, 1);
        }
        /// <summary>
        /// 串口模式一次读写或者锁的操作，所有操作完成，打开载波
        /// </summary>
        /// <returns></returns>
        public void UpdateEnd(AsyncSocketState WorkingReader, int delayCarrier)
        {
            // Same steps as C2End. The total block time is delayCarrier plus 20 ms plus send time.
            Thread.Sleep(delayCarrier);
            GetCarrier(WorkingReader);
            Thread.Sleep(SleepTime);
            SetCarrier(WorkingReader, 0);
        }

        /// <summary>
        /// 开始盘点电子标签-所有连接用的此指令
        /// </summary>
        /// <returns></returns>
        public string StartMultiEPC()
        {
            // Returns string.Empty when no entry is usable, for example an empty table or one
            // where every state is "NG".
            string msg = string.Empty;
            // Held for the whole loop, so other broadcast calls that lock the same list wait until
            // every send finishes.
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                    {
                        // Each reply overwrites msg, so the result reflects the last connection
                        // tried.
                        msg = StartMultiEPC(state);
                        if (msg == ErrorNum.SEND_FAILE)
                        {
                            // Stops at the first failed send. Later connections are not tried, and
                            // the failure is returned.
                            break;
                        }
                    }
                }
            } 
            return msg;
        }
        /// <summary>
        /// 开始盘点电子标签-所有连接用的此指令
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string StartMultiEPC(AsyncSocketState state)
        {
            // Inventory start is command 0x17 with a two-byte zero payload. The password and
            // user-data variants below reuse 0x17 with a longer payload.
            byte cmd = 0x17;
            byte[] data = new byte[2];
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 结束盘点电子标签-所有连接用的此指令
        /// </summary>
        /// <returns></returns>
        public string StopMultiEPC()
        {
            string msg = string.Empty;
            // This loop does not lock the list, unlike the start variants. It skips "NG" entries
            // and stops at the first failure.
            foreach (AsyncSocketState state in devinfo._clients)
            {
                if (state.state != "NG")
                {
                    msg = StopMultiEPC(state);
                    if (msg == ErrorNum.SEND_FAILE)
                    {
                        break;
                    }
                }
            }
            return msg;
        }
        /// <summary>
        /// 结束盘点电子标签-所有连接用的此指令
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string StopMultiEPC(AsyncSocketState state)
        {
            // Stop has no payload; PackSelector still frames it for the state's device.
            byte cmd = 0x18;
            byte[] data = new byte[0];
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string StartMultiPwdEPC(byte[] pwd)
        {
            // Same broadcast rules as StartMultiEPC: skip "NG" entries, and stop at the first
            // failed send.
            string msg = string.Empty;
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                    {
                        msg = StartMultiPwdEPC(state, pwd);
                        if (msg == ErrorNum.SEND_FAILE)
                        {
                            break;
                        }
                    }
                }
            }
            return msg;
        }
        public string StartMultiPwdEPC(AsyncSocketState state, byte[] pwd)
        {
            byte cmd = 0x17;
            // Six bytes: the same two zero bytes as a plain start, then the four password bytes in
            // order. pwd needs at least four elements or the indexer throws.
            byte[] data = new byte[] { 0, 0, pwd[0], pwd[1], pwd[2], pwd[3] };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string StartMultiTagsUser(byte[] pwd, byte StartAddr, byte len)
        {
            // Broadcast form of the byte overload. It calls the byte overload because StartAddr
            // and len are bytes here.
            string msg = string.Empty;
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                    {
                        msg = StartMultiTagsUser(state, pwd, StartAddr, len);
                        if (msg == ErrorNum.SEND_FAILE)
                        {
                            break;
                        }
                    }
                }
            }
            return msg;
        }
        public string StartMultiTagsUser(AsyncSocketState state, byte[] pwd, byte StartAddr, byte len)
        {
            byte cmd = 0x17;
            // Eight bytes: two zeros, four password bytes, a one-byte start address and a one-byte
            // length.
            byte[] data = new byte[] { 0, 0, pwd[0], pwd[1], pwd[2], pwd[3], StartAddr, len };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;

        }
        /// <summary>
        /// Picked when the arguments are ints, which produces a nine-byte payload instead of eight,
        /// so the argument types decide which frame is sent.
        /// </summary>
        public string StartMultiTagsUser(byte[] pwd, int StartAddr, int len)
        {
            string msg = string.Empty;
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                    {
                        msg = StartMultiTagsUser(state, pwd, StartAddr, len);
                        if (msg == ErrorNum.SEND_FAILE)
                        {
                            break;
                        }
                    }
                }
            }
            return msg;
        }
        public string StartMultiTagsUser(AsyncSocketState state, byte[] pwd, int StartAddr, int len)
        {
            byte cmd = 0x17;
            // The start address takes two bytes, high first, and the length is cut to one byte.
            // For example, StartAddr 0x0120 gives 0x01, 0x20, and len 300 gives 0x2C.
            byte[] data = new byte[] { 0, 0, pwd[0], pwd[1], pwd[2], pwd[3], (byte)(StartAddr >> 8), (byte)StartAddr, (byte)len };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        //直接发送指令
        public string GoToByte(AsyncSocketState state, byte[] command)
        {
            // Sends the caller's bytes as they are, with no PackSelector framing.
            if (!Send(state, command))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string ReadBatchTag(AsyncSocketState state)
        {
            // Built by hand rather than through PackSelector. Byte 6 is the sum of bytes 1 to 5
            // (0x51 + 0x03 + 0x07 = 0x5B), followed by 0x0D 0x0A.
            byte[] buffer = new byte[9];
            buffer[0] = 0xbb;
            buffer[1] = 0x51;
            buffer[2] = 0x03;
            buffer[3] = 0x07;
            buffer[4] = 0x00;
            buffer[5] = 0x00;
            buffer[6] = 0x00;
            for (int i = 1; i < 6; i++)
            {
                buffer[6] += buffer[i];
            }
            buffer[7] = 0x0D;
            buffer[8] = 0x0A;
            // The send result is ignored, and the method always returns "".
            Send(state, buffer);
            return "";
        }

        public string WriteBatchTag(AsyncSocketState state, string[] writedata)
        {
            // Sends writedata as one or more 0x51 frames built by hand rather than through
            // PackSelector. Each entry is hex text that must decode to at most 12 bytes, because
            // each packet reserves 12 bytes per entry; a longer entry makes Array.Copy throw. Send
            // results are ignored and the method always returns an empty string.
            // Must run before the loop: besides returning the packet count, it sets Sum, which
            // sizes the last packet.
            int sum = GetSumPack(writedata.Length);
            // For example, 45 entries make GetSumPack return 3 and set Sum to 5. Packets 0 and 1
            // take 20 entries each, and packet 2 takes the last 5.
            int entryCount = 0;
            int index = 0;
            // Each iteration builds one packet. The last one (i + 1 == sum) is sized by Sum
            // instead of SleepTime.
            for (int i = 0; i < sum; i++)
            {
                if ((i + 1) == sum)
                    entryCount = Sum;
                else
                    entryCount = SleepTime;
                if (i + 1 < sum)
                {
                    // A full packet reserves 12 × 20 = 240 bytes. Entries are packed back to back,
                    // so entries shorter than 12 bytes move the following ones forward and leave
                    // zero bytes at the end of entries.
                    byte[] entries = new byte[12 * entryCount];
                    int offset = 0;
                    // Walks the next 20 entries from index. For 45 entries, index is 0, then 20,
                    // and 40 when the last packet starts.
                    for (int j = index; j < index + SleepTime; j++)
                    {
                        byte[] entry = strToToHexByte(writedata[j]);
                        System.Array.Copy(entry, 0, entries, offset, entry.Length);
                        offset += entry.Length;
                    }
                    index += SleepTime;
                    // Eight header bytes, the entry area, one checksum byte and two terminator
                    // bytes. With 240 bytes of entries the buffer is 251 bytes.
                    byte[] buffer = new byte[entries.Length + 11];
                    buffer[0] = 0xbb;
                    buffer[1] = 0x51;
                    // The length byte is the buffer size minus 6, which is 245 for a full packet.
                    buffer[2] = (byte)(entries.Length + 11 - 6);
                    buffer[3] = 0x05;
                    buffer[4] = (0x00);
                    // Header fields: total packets, this packet's zero-based index, and the total
                    // entry count, each stored as a single byte.
                    buffer[5] = (byte)sum;
                    buffer[6] = (byte)(i);
                    buffer[7] = (byte)(writedata.Length);
                    System.Array.Copy(entries, 0, buffer, 8, entries.Length);
                    buffer[8 + entries.Length] = 0x00;
                    // The checksum adds bytes 1 through the last entry byte, wrapping at 256. The
                    // 0xbb at index 0 is not included.
                    for (int s1 = 1; s1 < 8 + entries.Length; s1++)
                    {
                        buffer[8 + entries.Length] += buffer[s1];
                    }
                    buffer[9 + entries.Length] = 0x0D;
                    buffer[10 + entries.Length] = 0x0A;

                    // Each packet is preceded by a 100 ms pause, so five packets take at least
                    // half a second.
                    Thread.Sleep(100);
                    Send(state, buffer);

                }
                else
                {
                    // For the example of 45 entries, this is 60 bytes, giving a 71-byte buffer
                    // whose length byte is 65.
                    byte[] entries = new byte[12 * entryCount];
                    int offset = 0;
                    // Runs from the current index up to Sum entries past it, which covers every
                    // entry the full packets left over.
                    for (int j = index; j < index + Sum; j++)
                    {
                        byte[] entry = strToToHexByte(writedata[j]);
                        System.Array.Copy(entry, 0, entries, offset, entry.Length);
                        offset += entry.Length;
                    }
                    byte[] buffer = new byte[entries.Length + 11];
                    buffer[0] = 0xbb;
                    buffer[1] = 0x51;
                    buffer[2] = (byte)(entries.Length + 11 - 6);
                    buffer[3] = 0x05;
                    buffer[4] = 0x00;

                    buffer[5] = ((byte)sum);

                    buffer[6] = (byte)(i);
                    buffer[7] = (byte)(writedata.Length);
                    System.Array.Copy(entries, 0, buffer, 8, entries.Length);
                    buffer[8 + entries.Length] = 0x00;
                    for (int s1 = 1; s1 < 8 + entries.Length; s1++)
                    {
                        buffer[8 + entries.Length] += buffer[s1];
                    }
                    buffer[9 + entries.Length] = 0x0D;
                    buffer[10 + entries.Length] = 0x0A;

                    Thread.Sleep(100);
                    Send(state, buffer);

                }

            }
            return "";

        }

        /// <summary>
        /// Splits up to 100 entries into packets of 20. For example, 45 returns 3 and sets Sum to
        /// 5, and exactly 40 returns 2 with Sum 20.
        /// </summary>
        public int GetSumPack(int datalength)
        {
            int sum = 1;
            // For 0 entries, or more than 100, no branch matches. The result is 1 and Sum keeps
            // whatever value an earlier call left.
            if (1 <= datalength && datalength <= 20)
            {
                sum = 1;
                Sum = datalength;
            }
            else if (21 <= datalength && datalength <= 40)
            {
                sum = 2;
                Sum = datalength - 20;
            }
            else if (41 <= datalength && datalength <= 60)
            {
                sum = 3;
                Sum = datalength - 40;
            }
            else if (61 <= datalength && datalength <= 80)
            {
                sum = 4;
                Sum = datalength - 60;
            }
            else if (81 <= datalength && datalength <= 100)
            {
                sum = 5;
                Sum = datalength - 80;
            }
            return sum;
        }
        /// <summary>
        /// Decodes hex text two characters per byte after removing spaces. For example, "0A 1B"
        /// gives { 0x0A, 0x1B }.
        /// </summary>
        private static byte[] strToToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            // An odd-length string gets a space appended, so the division below still covers the
            // final character; the last pair then ends in that space.
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }

        /// <summary>
        /// 设置读写器天线的功率;ND550 invalid and will be no respond
        /// </summary>
        public string SetPower(AsyncSocketState state, byte readpower, byte writepower)
        {
            // Command 0x00 with three bytes. The first byte is left 0, then come the read power
            // and the write power.
            byte cmd = 0x00;
            byte[] data = new byte[3];
            data[1] = readpower;
            data[2] = writepower;
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置读写器天线的功率;ND552 invalid and will be no respond
        /// </summary>
        public string SetPower2(AsyncSocketState state, byte ant1_power, byte ant2_power)
        {
            // The leading 0 selects every antenna, and each antenna's power is written twice, once
            // for each of the two power slots.
            byte cmd = 0x00;
            byte[] data = new byte[5];
            data[0] = 0;            //第几个天线;0x00 （配置所有天线功率）
            data[1] = ant1_power;   //写与读
            data[2] = ant1_power;   //写与读
            data[3] = ant2_power;   //写与读
            data[4] = ant2_power;   //写与读
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置读写器天线的功率;ND554 invalid and will be no respond
        /// </summary>
        public string SetPower(AsyncSocketState state, byte ant1_power, byte ant2_power, byte ant3_power, byte ant4_power)
        {
            // Same layout for four antennas: one selector byte and eight power bytes, nine in all.
            byte cmd = 0x00;
            byte[] data = new byte[9];
            data[0] = 0;            //第几个天线;0x00 （配置所有天线功率）
            data[1] = ant1_power;   //写与读
            data[2] = ant1_power;   //写与读
            data[3] = ant2_power;   //写与读
            data[4] = ant2_power;   //写与读
            data[5] = ant3_power;   //写与读
            data[6] = ant3_power;   //写与读
            data[7] = ant4_power;   //写与读
            data[8] = ant4_power;   //写与读
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 设置读写器天线的功率;ND558 invalid and will be no respond
        /// </summary>
        public string SetPower8(AsyncSocketState state, byte ant1_power, byte ant2_power, byte ant3_power, byte ant4_power, byte ant5_power, byte ant6_power, byte ant7_power, byte ant8_power)
        {
            // Eight antennas give 1 + 8 × 2 = 17 bytes.
            byte cmd = 0x00;
            byte[] data = new byte[17];
            data[0] = 0;            //第几个天线;0x00 （配置所有天线功率）
            data[1] = ant1_power;   //写与读
            data[2] = ant1_power;   //写与读
            data[3] = ant2_power;   //写与读
            data[4] = ant2_power;   //写与读
            data[5] = ant3_power;   //写与读
            data[6] = ant3_power;   //写与读
            data[7] = ant4_power;   //写与读
            data[8] = ant4_power;   //写与读
            data[9] = ant5_power; ;   //写与读
            data[10] = ant5_power;   //写与读
            data[11] = ant6_power;   //写与读
            data[12] = ant6_power;   //写与读
            data[13] = ant7_power;   //写与读
            data[14] = ant7_power;   //写与读
            data[15] = ant8_power;   //写与读
            data[16] = ant8_power;   //写与读
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 设置读写器天线的功率;ND5516 invalid and will be no respond
        /// </summary>
        public string SetPower16(AsyncSocketState state, byte ant1_power, byte ant2_power, byte ant3_power, byte ant4_power, byte ant5_power, byte ant6_power, byte ant7_power, byte ant8_power, byte ant9_power, byte ant10_power, byte ant11_power, byte ant12_power, byte ant13_power, byte ant14_power, byte ant15_power, byte ant16_power)
        {
            // Sixteen antennas give 1 + 16 × 2 = 33 bytes, in antenna order.
            byte cmd = 0x00;
            byte[] data = new byte[33];
            data[0] = 0;            //第几个天线;0x00 （配置所有天线功率）
            data[1] = ant1_power;   //写与读
            data[2] = ant1_power;   //写与读
            data[3] = ant2_power;   //写与读
            data[4] = ant2_power;   //写与读
            data[5] = ant3_power;   //写与读
            data[6] = ant3_power;   //写与读
            data[7] = ant4_power;   //写与读
            data[8] = ant4_power;   //写与读
            data[9] = ant5_power; ;   //写与读
            data[10] = ant5_power;   //写与读
            data[11] = ant6_power;   //写与读
            data[12] = ant6_power;   //写与读
            data[13] = ant7_power;   //写与读
            data[14] = ant7_power;   //写与读
            data[15] = ant8_power;   //写与读
            data[16] = ant8_power;   //写与读
            data[17] = ant9_power;   //写与读
            data[18] = ant9_power;   //写与读
            data[19] = ant10_power;   //写与读
            data[20] = ant10_power;   //写与读
            data[21] = ant11_power;   //写与读
            data[22] = ant11_power;   //写与读
            data[23] = ant12_power;   //写与读
            data[24] = ant12_power;   //写与读
            data[25] = ant13_power;   //写与读
            data[26] = ant13_power;   //写与读
            data[27] = ant14_power;   //写与读
            data[28] = ant14_power;   //写与读
            data[29] = ant15_power;   //写与读
            data[30] = ant15_power;   //写与读
            data[31] = ant16_power;   //写与读
            data[32] = ant16_power;   //写与读
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 设置GPIO
        /// </summary>
        /// <param name="state"></param>
        /// <param name="gpio"></param>
        /// <param name="gpiostate"></param>
        /// <returns></returns>
        public string SetGpio(AsyncSocketState state, byte gpio, byte gpiostate)
        {
            // Command 0x01 with the GPIO number followed by its requested state.
            byte cmd = 0x01;
            byte[] data = new byte[] { gpio, gpiostate };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置系统信息,喷码
        /// </summary>
        /// <param name="state"></param>
        /// <param name="Autorun">自启时间</param>
        /// <param name="ver">版本号</param>
        /// <param name="txpower">开机发射功率</param>
        /// <param name="rxpower">开机接收功率</param>
        /// <param name="workstate">开机状态</param>
        /// <param name="channel">开机频率</param>
        /// <param name="tagtype">标签类型</param>
        /// <param name="mode">开机模式</param>
        /// <returns></returns>
        public string Init(AsyncSocketState state, byte Autorun, byte ver, byte txpower, byte rxpower, byte workstate, byte channel, byte tagtype, byte mode)
        {
            // Subcommand 0x00 of command 0xFA. The eight values follow in parameter order, nine
            // bytes in all.
            byte cmd = 0xFA;
            byte cmdType = 0x00;
            byte[] data = new byte[] { cmdType, Autorun, ver, txpower, rxpower, workstate, channel, tagtype, mode };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 强制开启载波
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string StartCarrier(AsyncSocketState state)
        {
            // Subcommand 0x04 of 0xFA, with no further data.
            byte cmd = 0xFA;
            byte cmdType = 0x04;
            byte[] data = new byte[] { cmdType };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 强制关闭载波
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string StopCarrier(AsyncSocketState state)
        {
            // Subcommand 0x05 of 0xFA, the same frame shape as StartCarrier.
            byte cmd = 0xFA;
            byte cmdType = 0x05;
            byte[] data = new byte[] { cmdType };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 复位系统
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string Restart(AsyncSocketState state)
        {
            // Subcommand 0x06 of 0xFA.
            byte cmd = 0xFA;
            byte cmdType = 0x06;
            byte[] data = new byte[] { cmdType };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        //过滤标签
        public string FliterData(AsyncSocketState state, byte num, byte[] fliterdata)
        {
            // The payload is the 0x07 subcommand byte followed by fliterdata exactly as given. The
            // num argument is not written into it.
            byte cmd = 0xFA;
            byte[] cmdType = new byte[] { 0x07 };
            byte[] data = new byte[cmdType.Length + fliterdata.Length];
            cmdType.CopyTo(data, 0);
            fliterdata.CopyTo(data, cmdType.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置 rssi 门限
        /// </summary>
        /// <param name="state"></param>
        /// <param name="rssi"></param>
        /// <returns></returns>
        public string PoliceRssiSet(AsyncSocketState state, byte rssi)
        {
            // Subcommand 0x08 of 0xFA, followed by the threshold byte.
            byte cmd = 0xFA;
            byte cmdType = 0x08;
            byte[] data = new byte[] { cmdType, rssi };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 查询 rssi 门限
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string PoliceRssiGet(AsyncSocketState state)
        {
            // Subcommand 0x48 of 0xFA, with no value.
            byte cmd = 0xFA;
            byte cmdType = 0x48;
            byte[] data = new byte[] { cmdType };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 查询系统信息
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string ReadInfo(AsyncSocketState state)
        {
            // Subcommand 0x40 of 0xFA. The reply arrives later through Command, not through this
            // return value.
            byte cmd = 0xFA;
            byte cmdType = 0x40;
            byte[] data = new byte[] { cmdType };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取最近的五位固件版本
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string readVersion(AsyncSocketState state)
        {
            // Subcommand 0x41 of 0xFA. Unlike GetWifiConfig, which also uses 0x41, the 0x41 here
            // sits inside the payload, not in the command byte.
            byte cmd = 0xFA;
            byte cmdType = 0x41;
            byte[] data = new byte[] { cmdType };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置TagFocus
        /// </summary>
        /// <param name="state"></param>
        /// <param name="Tagfocus"></param>
        /// <returns></returns>
        public string SetTagfocus(AsyncSocketState state, byte Tagfocus)
        {
            // Command 0x29 with the single focus value. GetTagfocus reads it back with 0x2A.
            byte cmd = 0x29;
            byte[] data = new byte[] { Tagfocus };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        //频点配置
        public string SetFRequencyPoint(AsyncSocketState state, byte num, string[] points)
        {
            // One count byte followed by three bytes per point. For example, num 3 gives 10 bytes,
            // and unused slots stay zero but are still sent.
            byte cmd = 0x02;
            byte[] data = new byte[num * 3 + 1];
            int value = 0;
            int sum = 0;
            for (int i = 0; i < num; i++)
            {
                // Stops at the first empty string. Later points are ignored even when they are
                // non-empty, and the count reflects only the points filled.
                if (points[i] == "")
                {
                    break;
                }
                else
                {
                    // Each point is parsed as a decimal integer and stored high byte first. For
                    // example, "920125" becomes 0x0E, 0x0A, 0x3D. A point that is not a number
                    // throws, and this method does not catch it.
                    value = int.Parse(points[i]);
                    data[i * 3 + 1] = (byte)(value >> 16);
                    data[i * 3 + 2] = (byte)(value >> 8);
                    data[i * 3 + 3] = (byte)value;
                    sum++;
                }
            }
            // Written last, so it holds the number of points actually filled, not num.
            data[0] = (byte)(sum);

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        //Gen2协议参数配置
        public string SetGen2(AsyncSocketState state, byte Qtype, byte startQ, byte MinQ, byte MaxQ, byte select, byte session, byte tartget)
        {
            // Command 0x07 with four bytes: Qtype and three packed bytes. Each Q value is expected
            // to fit in four bits.
            byte cmd = 0x07;
            byte QW1 = 0;
            // The first shift acts on zero, so QW1 ends up as startQ in the high nibble and MinQ
            // in the low nibble. For example, startQ 4 and MinQ 0 give 0x40.
            QW1 = (byte)(QW1 << 4 | startQ);
            QW1 = (byte)(QW1 << 4 | MinQ);

            byte QW2 = 0;
            // MaxQ moves to the high nibble and the low nibble stays 0, so MaxQ 15 gives 0xF0.
            QW2 = (byte)((QW2 | MaxQ) << 4);

            byte QW3 = 0;
            // Packs select into bits 7-6, session into bits 5-4 and target into bit 3, leaving
            // bits 2-0 zero. For example, select 0, session 1, target 0 gives 0x10.
            QW3 = (byte)(QW3 << 2 | select);
            QW3 = (byte)(QW3 << 2 | session);
            QW3 = (byte)(QW3 << 1 | tartget);
            QW3 = (byte)(QW3 << 3 | 0x00);

            byte[] data = { Qtype, QW1, QW2, QW3 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置SHF频众工作天线;ND550 invalide and no will respond
        /// </summary>
        /// <param name="state"></param>
        /// <param name="ant">工作天线号0x00：1号天线,0x01：2号天线运行单个天线</param>
        /// <returns></returns>
        public string SetWorkAnt(AsyncSocketState state, byte ant)
        {
            // Command 0x08 with one antenna byte. SetWorkAnt_16, SetBranchAnt and
            // SetMultiChannelAnt send the same command with longer payloads.
            byte cmd = 0x08;
            byte[] data = new byte[] { ant };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetWorkAnt(byte ant)
        {
            // Skips "NG" entries. Individual send results are ignored, and the method always
            // returns SEND_OK.
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                    {
                        SetWorkAnt(state, ant);
                    }
                }
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置SHF频众工作天线;ND552 invalide and no respond
        /// </summary>
        /// <param name="state"></param>
        /// <param name="ant_m">高八针天线工作号,0x00：1号天线, 0x01：2号 天线, ......0x07： 8号天线.</param>
        /// <param name="ant_l">低八针天线工作号,0x00：1号天线, 0x01：2号 天线, ......0x07： 8号天线.</param>
        public string SetWorkAnt_16(AsyncSocketState state, byte ant_m, byte ant_l)
        {
            // Same 0x08 command with two bytes, the high group first.
            byte cmd = 0x08;
            byte[] data = new byte[] { ant_m, ant_l };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        //射频链路配置
        public string SetRFLink(AsyncSocketState state, byte link, byte DDSave)
        {
            // The save flag is sent before the link value, the reverse of the parameter order.
            byte cmd = 0x03;
            byte[] data = new byte[] { DDSave, link };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        //通道功率检测
        public string GetEAT(AsyncSocketState state)
        {
            // Command 0x53 with a single zero byte.
            byte cmd = 0x53;
            byte[] data = new byte[] { 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetEAT(AsyncSocketState state, byte eatID, byte SaveMark)
        {
            // Command 0x52 with the ID followed by the save mark.
            byte cmd = 0x52;
            byte[] data = new byte[] { eatID, SaveMark };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置SHF天线工作状态(开/关)
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetBranchAnt(AsyncSocketState state, byte[] AntState)
        {
            // The caller's array is framed as it is. Its length decides the payload length.
            byte cmd = 0x08;
            byte[] data = AntState;
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置频段
        /// </summary>
        /// <param name="state"></param>
        /// <param name="area">0x01 中国有源1020-1030</param>
        /// <returns></returns>
        public string SetFrequencyArea(AsyncSocketState state, byte area, byte save)
        {
            // As in SetRFLink, the save flag comes first and the area byte second.
            byte cmd = 0x09;
            byte[] data = new byte[] { save, area };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// Keepalive
        /// </summary>
        /// <param name="time">Time(单位为秒）：心跳时间间隔,最小1s</param>
        /// <returns></returns>
        public void StartKeepAlive(int time)
        {

            // Only forwards the interval to Command's timer. The timer itself sends nothing from
            // this method.
            if (cmd != null)
            {
                cmd.KeepAlive_Timer(time);
            }

        }
        public int KeepAlive()
        {
            // Sends the keepalive to every live entry while holding the list lock, and always
            // returns 0.
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                        KeepAlive(state);
                }
            }
            return 0;
        }
        public int KeepAlive(AsyncSocketState state)
        {
      
            // A single raw byte sent without PackSelector, so no device framing is added.
            byte[] sendBytes = new byte[1] { 0x7E };

            Send(state, sendBytes);

            return 0;
     
        }

        /// <summary>
        /// 天线开始工作指令(单指令盘点数据;EPC CRC PC ANT)ND552 invalid and no respond
        /// </summary>
        public string SingleEPC()
        {
            // Unlike most broadcasts, this loop does not skip "NG" entries. It stops at the first
            // failed send.
            string msg = string.Empty;
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    msg = SingleEPC(state);
                    if (msg == ErrorNum.SEND_FAILE)
                    {
                        break;
                    }
                }
            }

            return msg;
        }
        /// <summary>
        /// 天线开始工作指令(单指令盘点数据;EPC CRC PC ANT)ND552 invalid and no respond
        /// </summary>
        public string SingleEPC(AsyncSocketState state)
        {
            // Command 0x16 with an empty payload.
            byte cmd = 0x16;
            byte[] data = new byte[0];
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        //读写卡需要的其他方法
        private void HexToDec(string shex,ref uint idec)
        {
            // Reads exactly eight characters, so the password text must be at least eight long or
            // indexing throws. For example, "0000ABCD" gives 0xABCD.
            int size = 8;
            int itemp = 0;
            idec = 0;
            for (int i = 0; i < size; ++i)
            {
                // Digits, lowercase a-f and uppercase A-F are mapped to values 0 to 15.
                if (shex[i] >= 48 && shex[i] <= 57) // 0 to 9
                    itemp = shex[i] - 48;
                else if (shex[i] >= 97 && shex[i] <= 102) // a to f
                    itemp = shex[i] - 97 + 10;
                else if (shex[i] >= 65 && shex[i] <= 70) // A to F
                    itemp = shex[i] - 65 + 10;

                // The first character lands in the top nibble. A digit of 8 or more shifted by 28
                // goes negative as an int, but the cast to uint keeps the same bits.
                itemp <<= (size - i - 1) * 4;
                idec |= (uint)itemp;
            }
        }
        /// <summary>
        /// tag read
        /// </summary>
        /// <param name="state"></param>
        /// <param name="str_pwd">should be 8 pnly access password.str_pwd="";default password=0x00000000</param>
        /// <param name="fliter">value = 0x01 means filter is used</param>
        /// <param name="fliterdata">len == 4N</param>
        /// <param name="bank">Tags Memory Bank.Reserved Memory Bank==0x00 EPC Code Bank==0x01 TID Data Bank==0x02 User Data==0x03</param>
        /// <param name="startAdd">startAdd == (0x00 0x00 ~ 0xFF FF)</param>
        /// <param name="datalen">datalen == (0x00 0x00 ~ 0xFF FF)</param>
        /// <returns></returns>
        public string ReadTags(AsyncSocketState state, string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen)
        {
            // An empty password leaves every password byte at 0. Otherwise it is parsed as eight
            // hex characters and stored high byte first.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            // Read is command 0x19. AssignAntReadTags builds the same fields under 0x15 with an
            // antenna prefix.
            byte cmd = 0x19;//read command
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[2];
            startAdd_B[0] = (byte)(startAdd >> 8);
            startAdd_B[1] = (byte)startAdd;
            byte[] datalen_B = new byte[2];
            datalen_B[0] = (byte)(datalen >> 8);
            datalen_B[1] = (byte)datalen;
            int fliterdatalen = fliterdata.Length;
            // The filter text must be whole 16-bit words, a multiple of four hex characters. Other
            // lengths return "ERROR" without sending; an empty filter passes.
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            // The length field counts bytes. For example, "12345678" is 8 characters, gives a
            // length of 4, and is sent as 0x00, 0x04.
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit

            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            // For scrambled tags, the filter bytes go through ScrambleTag, and the length field is
            // rewritten to the transformed byte count.
            if (state.isScrambleTag)
            {
                fliterdataArray = ScrambleTag.FilterDataAlgorithm(fliterdataArray); 
                Lenfliterdata = (ushort)fliterdataArray.Length;
                filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
                filterlen[1] = (byte)Lenfliterdata; //low 8bit
            }

            // Layout: password(4), filter flag(1), filter length(2), filter bytes, bank(1),
            // start(2), data length(2). That is 12 bytes plus the filter, so 12 with an empty
            // filter.
            byte[] data = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length + startAdd_B.Length + datalen_B.Length];
            accpwd.CopyTo(data, 0);
            filter.CopyTo(data, accpwd.Length);
            filterlen.CopyTo(data, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length);
            bank_B.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length);
            datalen_B.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length + startAdd_B.Length);

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string ReadTags_ReturnValue(AsyncSocketState state,string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen)
        {
            // Same payload as ReadTags, but the filter is never scrambled, and the call blocks
            // until a reply or a timeout.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte cmd = 0x19;//read command
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[2];
            startAdd_B[0] = (byte)(startAdd >> 8);
            startAdd_B[1] = (byte)startAdd;
            byte[] datalen_B = new byte[2];
            datalen_B[0] = (byte)(datalen >> 8);
            datalen_B[1] = (byte)datalen;
            int fliterdatalen = fliterdata.Length;
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit

            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            byte[] data = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length + startAdd_B.Length + datalen_B.Length];
            accpwd.CopyTo(data, 0);
            filter.CopyTo(data, accpwd.Length);
            filterlen.CopyTo(data, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length);
            bank_B.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length);
            datalen_B.CopyTo(data, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length + startAdd_B.Length);

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            lock (buffer)
            {
                // Cleared before Send, so a reply that comes at once is kept. The loop below
                // treats an empty string as still waiting.
                readresult = "";
                Send(state, buffer);
 
                int time = 0;
                // The slot is shared, so any read reply arriving during the wait, including one
                // meant for another connection, ends this loop.
                while (readresult == "")
                {
                    Thread.Sleep(5);
                    // An extra 100 ms is slept when the slot already holds ErrorNum.SEND_FAILE.
                    if (readresult == ErrorNum.SEND_FAILE)
                    {
                        Thread.Sleep(100);
                    }
                    time++;
                    // After timeout passes (900 by default, at least 4.5 s), the slot is set to
                    // "-5". That ends the loop, and "-5" is returned.
                    if (time > timeout)
                    {
                        readresult = "-5";
                    }
                }
                return readresult;
            }
        }
        /// <summary>
        /// 读取标签返回值超时判断
        /// </summary>
        /// <param name="outtime"></param>
        public void UpdateTimeOut(int outtime)
        {
            // The value counts 5 ms polling passes, so 200 means at least one second. It applies
            // to the read, write and lock waits alike.
            timeout = outtime;
        }
        /// <summary>
        /// write tag
        /// </summary>
        /// <param name="state"></param>
        /// <param name="str_pwd"></param>
        /// <param name="fliter"></param>
        /// <param name="fliterdata"></param>
        /// <param name="bank"></param>
        /// <param name="startAdd"></param>
        /// <param name="datalen"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string WriteTags_ReturnValue(AsyncSocketState state, string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen, string data)
        {
            // Same password rules as ReadTags: "" sends zeros, and otherwise eight hex characters
            // are required.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[2];
            startAdd_B[0] = (byte)(startAdd >> 8);
            startAdd_B[1] = (byte)startAdd;
            byte[] lenlen = new byte[2];
            lenlen[0] = (byte)(datalen >> 8);
            lenlen[1] = (byte)datalen;

            // Same whole-word filter check as ReadTags. A failing length returns "ERROR" before
            // anything is sent.
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit
            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            // The data bytes are sent exactly as decoded, with no padding to datalen. WriteTags,
            // by contrast, pads to datalen words.
            byte[] dataByte = this.cmd.StrToHexByte(data);
            // Write is command 0x1a, here and in WriteTags.
            byte cmd = 0x1a;
            byte[] buffer = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length + lenlen.Length + dataByte.Length];
            accpwd.CopyTo(buffer, 0);
            filter.CopyTo(buffer, accpwd.Length);
            filterlen.CopyTo(buffer, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length);
            bank_B.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length);
            lenlen.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length);
            dataByte.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length + lenlen.Length);

            // The frame is built before the slot is cleared, so an exception in PackSelector
            // leaves writeresult unchanged.
            byte[] Buffer = this.cmd.PackSelector(state, buffer, cmd);
            lock (Buffer)
            { 
                // As in the read variant, the slot is cleared before Send and "" means the call is
                // still waiting.
                writeresult = "";
                Send(state, Buffer);
                int time = 0;
                // Returns ErrorNum.SEND_OK or SEND_FAILE from the write events, or "-5" on
                // timeout.
                while (writeresult == "")
                {
                    Thread.Sleep(5);
                    if (writeresult == ErrorNum.SEND_FAILE)
                    {
                        Thread.Sleep(100);
                    }
                    time++;
                    if (time > timeout)
                    {
                        writeresult = "-5";
                    }
                }
                return writeresult;
            }
        }




        /// <summary>
        /// write tag
        /// </summary>
        /// <param name="state"></param>
        /// <param name="str_pwd"></param>
        /// <param name="fliter"></param>
        /// <param name="fliterdata"></param>
        /// <param name="bank"></param>
        /// <param name="startAdd"></param>
        /// <param name="datalen"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string WriteTags(AsyncSocketState state, string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen, string data)
        {
            // Fire-and-forget write. The result only says whether the frame was sent; the tag's
            // reply goes to the write events.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[2];
            startAdd_B[0] = (byte)(startAdd >> 8);
            startAdd_B[1] = (byte)startAdd;
            byte[] lenlen = new byte[2];
            lenlen[0] = (byte)(datalen >> 8);
            lenlen[1] = (byte)datalen;
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit
            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            // The data area is always datalen × 2 bytes, because datalen counts 16-bit words. For
            // example, datalen 6 gives 12 bytes; shorter data is padded with zeros, and longer
            // data makes Array.Copy throw.
            byte[] dataByte = new byte[datalen * 2];
            byte[] dataByte2 = this.cmd.StrToHexByte(data);
            Array.Copy(dataByte2, 0, dataByte, 0, dataByte2.Length);
            byte cmd = 0x1a;
            // For scrambled tags, the filter is always transformed. The data is replaced only for
            // the banks matched below.
            if (state.isScrambleTag)
            {
                fliterdataArray = ScrambleTag.FilterDataAlgorithm(fliterdataArray);
                try
                {
                    // Groups as (bank 1 and start word 2) or bank 3. Any start address in bank 3
                    // qualifies.
                    if (bank== 0x01 && startAdd==0x02 || bank==0x03)
                        dataByte = ScrambleTag.WriteDataAlgorithm(dataByte2);
                }
                catch(Exception ex)
                {
                    // On failure, the error text is shown through showEPC, and the padded,
                    // unscrambled data is still written.
                    Command.ShowEPCEventArgs Datetime = new Command.ShowEPCEventArgs("报错:" + ex.ToString());
                    this.cmd.showEPC(Datetime);
                }
                // The filter length is recomputed from the transformed bytes, as in ReadTags.
                Lenfliterdata = (ushort)fliterdataArray.Length;
                filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
                filterlen[1] = (byte)Lenfliterdata; //low 8bit
            }
            // Layout: password(4), filter flag(1), filter length(2), filter, bank(1), start(2),
            // word count(2), data. This is the read layout with data appended.
            byte[] buffer = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length 
                + bank_B.Length + startAdd_B.Length + lenlen.Length + dataByte.Length];
            accpwd.CopyTo(buffer, 0); 
            filter.CopyTo(buffer, accpwd.Length);
            filterlen.CopyTo(buffer, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length);
            bank_B.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length);
            lenlen.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length);
            dataByte.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length + lenlen.Length);

            byte[] Buffer = this.cmd.PackSelector(state, buffer, cmd);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public void ReadTagsAll(string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen)
        {
            // Sends a read to every entry, including "NG" ones, while holding the list lock.
            // Per-connection results are discarded.
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    ReadTags(state, str_pwd, fliter, fliterdata, bank, startAdd, datalen);
                }
            }

        }
        /// <summary>
        /// TAG LOCK
        /// </summary>
        /// <param name="state"></param>
        /// <param name="str_pwd"></param>
        /// <param name="fliter"></param>
        /// <param name="fliterdata"></param>
        /// <param name="Lock"></param>
        /// <returns></returns>
        public string LockTags_ReturnValue(AsyncSocketState state, string str_pwd, byte fliter, string fliterdata, byte[] Lock)
        {
            // Lock is command 0x1b, and LockTags uses the same layout.
            byte cmd = 0x1b;
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit
            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            // Password(4), filter flag(1), filter length(2), filter bytes, then the caller's lock
            // bytes as given. Filters are not scrambled here.
            byte[] buffer = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + Lock.Length];
            accpwd.CopyTo(buffer, 0);
            filter.CopyTo(buffer, accpwd.Length);
            filterlen.CopyTo(buffer, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length);
            Lock.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);


            byte[] Buffer = this.cmd.PackSelector(state, buffer, cmd);
            lock (Buffer)
            {
                // Cleared before Send. Each loop pass is 5 ms, with the same timeout and "-4"
                // handling as the read and write variants.
                lockresult = "";
                Send(state, Buffer);

                int time = 0;
                while (lockresult == "")
                {
                    Thread.Sleep(5);
                    if (lockresult == ErrorNum.SEND_FAILE)
                    {
                        Thread.Sleep(100);
                    }
                    time++;
                    if (time > timeout)
                    {
                        lockresult = "-5";
                    }
                }
                return lockresult;
            }
        }
        /// <summary>
        /// 锁定标签
        /// </summary>
        /// <param name="state"></param>
        /// <param name="str_pwd"></param>
        /// <param name="fliter"></param>
        /// <param name="fliterdata"></param>
        /// <param name="Lock"></param>
        /// <returns></returns>
        public string LockTags(AsyncSocketState state, string str_pwd, byte fliter, string fliterdata, byte[] Lock)
        {
            // Same payload as LockTags_ReturnValue, without waiting for a reply.
            byte cmd = 0x1b;
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit
            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            byte[] buffer = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + Lock.Length];
            accpwd.CopyTo(buffer, 0);
            filter.CopyTo(buffer, accpwd.Length);
            filterlen.CopyTo(buffer, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length);
            Lock.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);


            byte[] Buffer = this.cmd.PackSelector(state, buffer, cmd);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// TAG KILL
        /// </summary>
        /// <param name="state"></param>
        /// <param name="str_pwd"></param>
        /// <param name="fliter"></param>
        /// <param name="fliterdata"></param>
        /// <returns></returns>
        public string KillTags(AsyncSocketState state, string str_pwd, byte fliter, string fliterdata)
        {
            // Kill is command 0x1c. The payload is password(4), filter flag(1), filter length(2)
            // and filter bytes, with no bank or data.
            byte cmd = 0x1c;
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit
            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            byte[] buffer = new byte[accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length];
            accpwd.CopyTo(buffer, 0);
            filter.CopyTo(buffer, accpwd.Length);
            filterlen.CopyTo(buffer, accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(buffer, accpwd.Length + filter.Length + filterlen.Length);

            byte[] Buffer = this.cmd.PackSelector(state, buffer, cmd);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 设置两天线的工作时间;ND552 inavalid and no respond
        /// </summary>
        /// <param name="state"></param>
        /// <param name="u_ant1">天线1工作时间0000～FFFF以10毫秒对应1计数 缺省值 0064（1秒）最小10毫秒</param>
        /// <param name="u_ant2">天线2工作时间0000～FFFF以10毫秒对应1计数 缺省值 0064（1秒）最小10毫秒</param>
        /// <param name="waittime">天线工作完成后的等待时间0000～FFFF以1毫秒对应1计数 缺省值 000A（10毫秒）</param>
        /// <returns></returns>
        public string SetWorkTime_2(AsyncSocketState state, ushort u_ant1, ushort u_ant2, ushort waittime)
        {
            // Command 0x1F with three 16-bit values, each high byte first. For example, 250
            // becomes 0x00, 0xFA.
            byte cmd = 0x1F;
            byte[] ant1_B = { (byte)(u_ant1 >> 8), (byte)u_ant1, };
            byte[] ant2_B = { (byte)(u_ant2 >> 8), (byte)u_ant2, };
            byte[] waittime_B = { (byte)(waittime >> 8), (byte)waittime };
            byte[] data = new byte[ant1_B.Length + ant2_B.Length + waittime_B.Length];
            ant1_B.CopyTo(data, 0);
            ant2_B.CopyTo(data, ant1_B.Length);
            waittime_B.CopyTo(data, ant1_B.Length + ant2_B.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置四天线的工作时间;ND552 invalid and no respond
        /// </summary>
        /// <param name="state"></param>
        /// <param name="u_ant1">天线1工作时间0000～FFFF以10毫秒对应1计数 缺省值 0064（1秒）最小10毫秒</param>
        /// <param name="u_ant2">天线2工作时间0000～FFFF以10毫秒对应1计数 缺省值 0064（1秒）最小10毫秒</param>
        /// <param name="u_ant3">天线3工作时间0000～FFFF以10毫秒对应1计数 缺省值 0064（1秒）最小10毫秒</param>
        /// <param name="u_ant4">天线4工作时间0000～FFFF以10毫秒对应1计数 缺省值 0064（1秒）最小10毫秒</param>
        /// <param name="waittime">天线工作完成后的等待时间0000～FFFF以1毫秒对应1计数 缺省值 000A（10毫秒）</param>
        /// <returns></returns>
        public string SetWorkTime(AsyncSocketState state, ushort u_ant1, ushort u_ant2, ushort u_ant3, ushort u_ant4, ushort waittime)
        {
            // Four antenna times and the wait time, 10 bytes, in parameter order.
            byte cmd = 0x1F;
            byte[] ant1_B = { (byte)(u_ant1 >> 8), (byte)u_ant1, };
            byte[] ant2_B = { (byte)(u_ant2 >> 8), (byte)u_ant2, };
            byte[] ant3_B = { (byte)(u_ant3 >> 8), (byte)u_ant3, };
            byte[] ant4_B = { (byte)(u_ant4 >> 8), (byte)u_ant4, };
            byte[] waittime_B = { (byte)(waittime >> 8), (byte)waittime };
            byte[] data = new byte[ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + waittime_B.Length];
            ant1_B.CopyTo(data, 0);
            ant2_B.CopyTo(data, ant1_B.Length);
            ant3_B.CopyTo(data, ant1_B.Length + ant2_B.Length);
            ant4_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length);
            waittime_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length);


            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }        
        /// <summary>
        /// 设置四天线的工作时间
        /// </summary>
        /// <param name="u_ant1"></param>
        /// <param name="u_ant2"></param>
        /// <param name="u_ant3"></param>
        /// <param name="u_ant4"></param>
        /// <param name="waittime"></param>
        /// <returns></returns>
        public string SetWorkTime(ushort u_ant1, ushort u_ant2, ushort u_ant3, ushort u_ant4, ushort waittime)
        {
            // Skips "NG" entries, ignores per-connection results, and always returns SEND_OK.
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    if (state.state != "NG")
                    {
                        SetWorkTime(state, u_ant1, u_ant2, u_ant3, u_ant4, waittime);
                    }
                }
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置8天线的工作时间;ND554 invalid and no respond
        /// </summary>
        /// <param name="state"></param>
        /// <param name="u_ant1"></param>
        /// <param name="u_ant2"></param>
        /// <param name="u_ant3"></param>
        /// <param name="u_ant4"></param>
        /// <param name="waittime"></param>
        /// <returns></returns>
        public string SetWorkTime_8(AsyncSocketState state, ushort u_ant1, ushort u_ant2, ushort u_ant3, ushort u_ant4, ushort u_ant5, ushort u_ant6, ushort u_ant7, ushort u_ant8, ushort waittime)
        {
            // Eight antenna times and the wait, 18 bytes, each value high byte first.
            byte cmd = 0x1F;
            byte[] ant1_B = { (byte)(u_ant1 >> 8), (byte)u_ant1, };
            byte[] ant2_B = { (byte)(u_ant2 >> 8), (byte)u_ant2, };
            byte[] ant3_B = { (byte)(u_ant3 >> 8), (byte)u_ant3, };
            byte[] ant4_B = { (byte)(u_ant4 >> 8), (byte)u_ant4, };
            byte[] ant5_B = { (byte)(u_ant5 >> 8), (byte)u_ant5, };
            byte[] ant6_B = { (byte)(u_ant6 >> 8), (byte)u_ant6, };
            byte[] ant7_B = { (byte)(u_ant7 >> 8), (byte)u_ant7, };
            byte[] ant8_B = { (byte)(u_ant8 >> 8), (byte)u_ant8, };
            byte[] waittime_B = { (byte)(waittime >> 8), (byte)waittime };
            byte[] data = new byte[ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                 + ant6_B.Length + ant7_B.Length + ant8_B.Length + waittime_B.Length];
            ant1_B.CopyTo(data, 0);
            ant2_B.CopyTo(data, ant1_B.Length);
            ant3_B.CopyTo(data, ant1_B.Length + ant2_B.Length);
            ant4_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length);
            ant5_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length);
            ant6_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length);
            ant7_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length);
            ant8_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length);
            waittime_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length);


            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置16天线的工作时间;ND5516 invalid and no respond
        /// </summary>
        /// <param name="state"></param>
        /// <param name="u_ant1"></param>
        /// <param name="u_ant2"></param>
        /// <param name="u_ant3"></param>
        /// <param name="u_ant4"></param>
        /// <param name="waittime"></param>
        /// <returns></returns>
        public string SetWorkTime_16(AsyncSocketState state, ushort u_ant1, ushort u_ant2, ushort u_ant3, ushort u_ant4, ushort u_ant5, ushort u_ant6, ushort u_ant7, ushort u_ant8, ushort u_ant9, ushort u_ant10, ushort u_ant11, ushort u_ant12, ushort u_ant13, ushort u_ant14, ushort u_ant15, ushort u_ant16, ushort waittime)
        {
            // Sixteen antenna times and the wait, 34 bytes. The offsets below are running sums of
            // the two-byte pieces.
            byte cmd = 0x1F;
            byte[] ant1_B = { (byte)(u_ant1 >> 8), (byte)u_ant1, };
            byte[] ant2_B = { (byte)(u_ant2 >> 8), (byte)u_ant2, };
            byte[] ant3_B = { (byte)(u_ant3 >> 8), (byte)u_ant3, };
            byte[] ant4_B = { (byte)(u_ant4 >> 8), (byte)u_ant4, };
            byte[] ant5_B = { (byte)(u_ant5 >> 8), (byte)u_ant5, };
            byte[] ant6_B = { (byte)(u_ant6 >> 8), (byte)u_ant6, };
            byte[] ant7_B = { (byte)(u_ant7 >> 8), (byte)u_ant7, };
            byte[] ant8_B = { (byte)(u_ant8 >> 8), (byte)u_ant8, };
            byte[] ant9_B = { (byte)(u_ant9 >> 8), (byte)u_ant9, };
            byte[] ant10_B = { (byte)(u_ant10 >> 8), (byte)u_ant10, };
            byte[] ant11_B = { (byte)(u_ant11 >> 8), (byte)u_ant11, };
            byte[] ant12_B = { (byte)(u_ant12 >> 8), (byte)u_ant12, };
            byte[] ant13_B = { (byte)(u_ant13 >> 8), (byte)u_ant13, };
            byte[] ant14_B = { (byte)(u_ant14 >> 8), (byte)u_ant14 };
            byte[] ant15_B = { (byte)(u_ant15 >> 8), (byte)u_ant15 };
            byte[] ant16_B = { (byte)(u_ant16 >> 8), (byte)u_ant16 };

            byte[] waittime_B = { (byte)(waittime >> 8), (byte)waittime };
            byte[] data = new byte[ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                 + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + +ant10_B.Length + ant11_B.Length
                 + ant12_B.Length + ant13_B.Length + ant14_B.Length + ant15_B.Length + ant16_B.Length + waittime_B.Length];
            ant1_B.CopyTo(data, 0);
            ant2_B.CopyTo(data, ant1_B.Length);
            ant3_B.CopyTo(data, ant1_B.Length + ant2_B.Length);
            ant4_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length);
            ant5_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length);
            ant6_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length);
            ant7_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length);
            ant8_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length);
            ant9_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length);
            ant10_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length);
            ant11_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length);
            ant12_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length + ant11_B.Length);
            ant13_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length + ant11_B.Length
                + ant12_B.Length);
            ant14_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length + ant11_B.Length
                + ant12_B.Length + ant13_B.Length);
            ant15_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length + ant11_B.Length
                + ant12_B.Length + ant13_B.Length + ant14_B.Length);
            ant16_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length + ant11_B.Length
                + ant12_B.Length + ant13_B.Length + ant14_B.Length + ant15_B.Length);
            waittime_B.CopyTo(data, ant1_B.Length + ant2_B.Length + ant3_B.Length + ant4_B.Length + ant5_B.Length
                + ant6_B.Length + ant7_B.Length + ant8_B.Length + ant9_B.Length + ant10_B.Length + ant11_B.Length
                + ant12_B.Length + ant13_B.Length + ant14_B.Length + ant15_B.Length + ant16_B.Length);

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取硬件版本
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetHardVersion(AsyncSocketState state)
        {
            // Command 0x0A with an empty payload. The version arrives later through Command.
            byte cmd = 0x0A;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// get firm version
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetFirmVersion(AsyncSocketState state)
        {
            // Command 0x0B with an empty payload.
            byte cmd = 0x0B;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取射频链路
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetRFLink(AsyncSocketState state)
        {
            // Command 0x0E with an empty payload. GetRflink uses 0x21 instead.
            byte cmd = 0x0E;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;

        }
        /// <summary>
        /// 蜂鸣器报警
        /// </summary>
        /// <param name="state"></param>
        /// <param name="count">鸣叫次数：1-255次、长鸣-长叫</param>
        /// <param name="length">间隔时间（强制2字节length,短鸣/低电平有效）0-65535ms</param>
        /// <returns></returns>
        public string SetBeep(AsyncSocketState state, byte count, ushort length)
        {
            // Command 0x49: the count byte, then the interval as two bytes, high first. For
            // example, 500 becomes 0x01, 0xF4.
            byte cmd = 0x49;
            byte[] data = new byte[] { count, (byte)(length >> 8), (byte)length };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// GPIO输出延时
        /// </summary>
        /// <param name="state"></param>
        /// <param name="gpio"></param>输出IO口（0：GPIO1输出；1：GPIO2输出）
        /// <param name="level"></param>延时后的电平（只能是0或1）
        /// <param name="length"></param>间隔时间（强制2字节length,0-65535ms）
        /// <returns></returns>
        public string SetGPIODelay(AsyncSocketState state, byte gpio,byte level, ushort length)
        {
            // Command 0x3e: GPIO, level, then the delay as two bytes, high first. OpenDoor sends
            // the same command with a fixed payload.
            byte cmd = 0x3e;
            byte[] data = new byte[] { gpio,level, (byte)(length >> 8), (byte)length };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 单通道天线设置
        /// </summary>
        /// <param name="state"></param>
        /// <param name="worktime">单天线工作时间</param>
        /// <param name="waittime">天线工作完成后的等待时间0～FFFF以1毫秒对应1计数缺省值 000A（10毫秒）</param>
        /// <returns></returns>
        public string SetSingleChannelAnt(AsyncSocketState state, ushort worktime, ushort waittime)
        {
            // Command 0x1d with two 16-bit values, high bytes first: work time, then wait time.
            byte cmd = 0x1d;
            byte[] data = new byte[] { (byte)(worktime >> 8), (byte)worktime, (byte)(waittime >> 8), (byte)waittime };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 单通道天线获取
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetSingleChannelAnt(AsyncSocketState state)
        {
            // Command 0x1e with an empty payload.
            byte cmd = 0x1e;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 多通道天线设置
        /// </summary>
        /// <param name="state"></param>
        /// <param name="workant">天线工作数</param>
        /// <returns></returns>
        public string SetMultiChannelAnt(AsyncSocketState state,ushort workant)
        {
            // Command 0x08 again: the antenna count in two bytes, high first, followed by two zero
            // bytes.
            byte cmd = 0x08;
            byte[] data = new byte[] {(byte)(workant >> 8), (byte)(workant),0,0 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 多通道天线获取
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetMultiChannelAnt(AsyncSocketState state)
        {
            // Command 0x10 with an empty payload, the same frame GetWorkAnt sends.
            byte cmd = 0x10;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetFactoty(AsyncSocketState state)
        {
            // Command 0x3d with a fixed three-byte payload.
            byte cmd = 0x3d;
            byte[] data = { 0x5A, 0xA5, 0x79 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #region 11.7
        /// <summary>
        /// 获取通信参数
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetCommunicationInfo(AsyncSocketState state)
        {
            // Command 0x2b with an empty payload. SetCommunicationInfo writes these settings with
            // 0x33.
            byte cmd = 0x2b;
            byte[] data = new byte[0];
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置通信参数
        /// </summary>
        /// <param name="state"></param>
        /// <param name="strMac"></param>
        /// <param name="strReaderIP"></param>
        /// <param name="strMask"></param>
        /// <param name="strGateway"></param>
        /// <param name="strDNS"></param>
        /// <param name="strServerIP"></param>
        /// <param name="strReaderPort"></param>
        /// <param name="strServerPort"></param>
        /// <returns></returns>
        public string SetCommunicationInfo(AsyncSocketState state, string strMac, string strReaderIP, string strMask, string strGateway, string strDNS, string strServerIP, ushort strReaderPort, ushort strServerPort, byte moreport)
        {
            // Command 0x33. The payload order is MAC, reader IP, mask, gateway, DNS, server IP,
            // reader port(2), server port(2), then one extra byte.
            byte cmd = 0x33;
            // Dashes are removed from the MAC before hex decoding, so "00-11-22-33-44-55" becomes
            // six bytes.
            byte[] Mac = this.cmd.StrToHexByte(strMac.Replace("-", ""));
            // Each dotted address is split on '.' and converted through StrarrayToBytearray, so
            // each piece is as long as that helper returns.
            byte[] ReaderIP = this.cmd.StrarrayToBytearray(strReaderIP.Split('.'));
            byte[] MASK = this.cmd.StrarrayToBytearray(strMask.Split('.'));
            byte[] Gateway = this.cmd.StrarrayToBytearray(strGateway.Split('.'));
            byte[] DNS = this.cmd.StrarrayToBytearray(strDNS.Split('.'));
            byte[] DESIP = this.cmd.StrarrayToBytearray(strServerIP.Split('.'));
            byte[] ReaderPort = { (byte)(strReaderPort >> 8), (byte)(strReaderPort) };
            byte[] ServerPort = { (byte)(strServerPort >> 8), (byte)(strServerPort) };
            byte[] moreportbyte = new byte[] { (byte)(moreport) };
            byte[] data = new byte[Mac.Length + ReaderIP.Length + MASK.Length + Gateway.Length + DNS.Length + DESIP.Length + ReaderPort.Length + ServerPort.Length + moreportbyte.Length];
            Mac.CopyTo(data, 0);
            ReaderIP.CopyTo(data, Mac.Length);
            MASK.CopyTo(data, Mac.Length + ReaderIP.Length);
            Gateway.CopyTo(data, Mac.Length + ReaderIP.Length + MASK.Length);
            // The offset sums list the lengths in a different order, but addition ignores order,
            // so each field still follows the one before it.
            DNS.CopyTo(data, Mac.Length + MASK.Length + ReaderIP.Length + Gateway.Length);
            DESIP.CopyTo(data, Mac.Length + MASK.Length + ReaderIP.Length + DNS.Length + Gateway.Length);
            ReaderPort.CopyTo(data, Mac.Length + MASK.Length + ReaderIP.Length + DNS.Length + DESIP.Length + Gateway.Length);
            ServerPort.CopyTo(data, Mac.Length + MASK.Length + ReaderIP.Length + DNS.Length + DESIP.Length + Gateway.Length + ReaderPort.Length);
            moreportbyte.CopyTo(data, Mac.Length + MASK.Length + ReaderIP.Length + DNS.Length + DESIP.Length + Gateway.Length + ReaderPort.Length + ServerPort.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置4G参数
        /// </summary>
        /// <param name="state"></param>
        /// <param name="APN"></param>
        /// <param name="USR"></param>
        /// <param name="PWD"></param>
        /// <param name="ServerIP"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public string SetSIMConfig(AsyncSocketState state, string APN, string USR, string PWD, string ServerIP, ushort port)
        {
            byte cmd = 0x3C;
            try
            {
                // APN, user and password each take a fixed 16-byte slot, filled with zeros and
                // encoded with the system ANSI code page (Encoding.Default). A value that encodes
                // to more than 16 bytes throws. The catch below then skips the send and returns
                // "-4", as for a failed send.
                byte[] APNArray = new byte[16];
                System.Text.Encoding.Default.GetBytes(APN).CopyTo(APNArray, 0);
                byte[] USRArray = new byte[16];
                System.Text.Encoding.Default.GetBytes(USR).CopyTo(USRArray, 0);
                byte[] PWDArray = new byte[16];
                System.Text.Encoding.Default.GetBytes(PWD).CopyTo(PWDArray, 0);
                // The server address follows the three 16-byte text slots. Then come the port,
                // high byte first, and six zero bytes. With a four-byte address, the payload is 60
                // bytes.
                byte[] ServerIPArray = this.cmd.StrarrayToBytearray(ServerIP.Split('.'));
                byte[] Port = { (byte)(port >> 8), (byte)(port) };
                byte[] data2 = new byte[6];
                byte[] data = new byte[APNArray.Length + USRArray.Length + PWDArray.Length + ServerIPArray.Length + Port.Length + data2.Length];
                APNArray.CopyTo(data, 0);
                USRArray.CopyTo(data, APNArray.Length);
                PWDArray.CopyTo(data, APNArray.Length + USRArray.Length);
                ServerIPArray.CopyTo(data, APNArray.Length + USRArray.Length + PWDArray.Length);
                Port.CopyTo(data, APNArray.Length + USRArray.Length + PWDArray.Length + ServerIPArray.Length);
                data2.CopyTo(data, APNArray.Length + USRArray.Length + PWDArray.Length + ServerIPArray.Length + Port.Length);
                byte[] buffer = this.cmd.PackSelector(state, data, cmd);
                if (!Send(state, buffer))
                {
                    return ErrorNum.SEND_FAILE;
                }
            }
            catch { return ErrorNum.SEND_FAILE; }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置WIFI参数
        /// </summary>
        /// <param name="state"></param>
        /// <param name="SSID">WIFI SSID</param>
        /// <param name="Pwd">Pwd</param>
        /// <param name="ip">ip地址</param>
        /// <param name="mask">掩码</param>
        /// <param name="gateway">网关</param>
        /// <param name="serverip">服务器ip地址</param>
        /// <param name="port">端口号</param>
        /// <param name="mode">模式(0.客户端,1.服务器)</param>
        /// <param name="algorithm">算法(0.TCP,1.UDP,2.加密,3.不加密)</param>
        /// <returns></returns>
        public string SetWifiConfig(AsyncSocketState state, string SSID, string Pwd, string ip, string mask, string gateway, string serverip, ushort port, byte mode, byte algorithm)
        {
            // Command 0x3F. With four-byte addresses the payload is 16 + 64 + 16 + 2 + 2 + 2 = 102
            // bytes.
            byte cmd = 0x3F;
            try
            {
                // SSID takes a 16-byte slot and the password a 64-byte slot, both filled with
                // zeros and encoded with Encoding.Default. As in SetSIMConfig, an overlong value
                // throws, and the catch makes the method return "-4" without sending.
                byte[] SSIDArray = new byte[16];
                System.Text.Encoding.Default.GetBytes(SSID).CopyTo(SSIDArray, 0);
                byte[] PwdArray = new byte[64];
                System.Text.Encoding.Default.GetBytes(Pwd).CopyTo(PwdArray, 0);
                byte[] ipArray = this.cmd.StrarrayToBytearray(ip.Split('.'));
                byte[] maskArray = this.cmd.StrarrayToBytearray(mask.Split('.'));
                byte[] gatewayArray = this.cmd.StrarrayToBytearray(gateway.Split('.'));
                byte[] serveripArray = this.cmd.StrarrayToBytearray(serverip.Split('.'));
                byte[] Port = { (byte)(port >> 8), (byte)(port) };
                // Mode and algorithm sit right after the port. Two zero bytes close the payload.
                byte[] moreportbyte = new byte[] { mode, algorithm };
                byte[] data2 = new byte[2];
                byte[] data = new byte[SSIDArray.Length + PwdArray.Length + ipArray.Length + maskArray.Length + gatewayArray.Length + serveripArray.Length + Port.Length + moreportbyte.Length + data2.Length];
                SSIDArray.CopyTo(data, 0);
                PwdArray.CopyTo(data, SSIDArray.Length);
                ipArray.CopyTo(data, SSIDArray.Length + PwdArray.Length);
                maskArray.CopyTo(data, SSIDArray.Length + PwdArray.Length + ipArray.Length);
                gatewayArray.CopyTo(data, SSIDArray.Length + PwdArray.Length + ipArray.Length + maskArray.Length);
                serveripArray.CopyTo(data, SSIDArray.Length + PwdArray.Length + ipArray.Length + maskArray.Length + gatewayArray.Length);
                Port.CopyTo(data, SSIDArray.Length + PwdArray.Length + ipArray.Length + maskArray.Length + gatewayArray.Length + serveripArray.Length);
                moreportbyte.CopyTo(data, SSIDArray.Length + PwdArray.Length + ipArray.Length + maskArray.Length + gatewayArray.Length + serveripArray.Length + Port.Length);
                data2.CopyTo(data, SSIDArray.Length + PwdArray.Length + ipArray.Length + maskArray.Length + gatewayArray.Length + serveripArray.Length + Port.Length + moreportbyte.Length);
                byte[] buffer = this.cmd.PackSelector(state, data, cmd);
                if (!Send(state, buffer))
                {
                    return ErrorNum.SEND_FAILE;
                }
            }
            catch { return ErrorNum.SEND_FAILE; }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取4G模块配置信息
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetSIMInfo(AsyncSocketState state)
        {
            // Command 0x3B with an empty payload.
            byte cmd = 0x3B;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取WIFI参数
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetWifiConfig(AsyncSocketState state)
        {
            // Command byte 0x41 with an empty payload. Compare readVersion, which carries 0x41 as
            // a subcommand of 0xFA.
            byte cmd = 0x41;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #endregion
        /// <summary>
        /// 获取用户温度
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetTemperature(AsyncSocketState state)
        {
            // Command 0x12 with an empty payload.
            byte cmd = 0x12;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置协议类型
        /// </summary>
        /// <param name="type">0：RJ；1：ISO18000-6B；2：JF2，2L；3：JF4;4:EM4</param>
        /// <returns></returns>
        public bool SetCommandType(byte type)
        {

            return true;
        }
        /// <summary>
        /// 获取射频功率
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetPower(AsyncSocketState state)
        {
            // Command 0x0c with an empty payload. The SetPower family writes power with 0x00.
            byte cmd = 0x0c;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetFrequencyPoints(AsyncSocketState state)
        {
            // Command 0x0D with an empty payload. SetFRequencyPoint writes the points with 0x02.
            byte cmd = 0x0D;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetWorkAnt(AsyncSocketState state)
        {
            // Command 0x10, the same frame as GetMultiChannelAnt.
            byte cmd = 0x10;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetFrequencyArea(AsyncSocketState state)
        {
            // Command 0x11 with an empty payload.
            byte cmd = 0x11;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetGpio(AsyncSocketState state, byte gpio)
        {
            // Command 0x13 with the GPIO number as the only byte.
            byte cmd = 0x13;
            byte[] data = new byte[] { gpio };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取Gen2参数
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetGen2(AsyncSocketState state)
        {
            // Command 0x14 with an empty payload. SetGen2 writes these parameters with 0x07.
            byte cmd = 0x14;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 射频链路查询
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetRflink(AsyncSocketState state)
        {
            // Command 0x21 with an empty payload. SetfastID also uses 0x21, but with one data
            // byte.
            byte cmd = 0x21;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string GetWorkTime(AsyncSocketState state)
        {
            // Command 0x20 with an empty payload. The SetWorkTime family writes with 0x1F.
            byte cmd = 0x20;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetFastID(AsyncSocketState state)
        {
            // Command 0x22 with an empty payload.
            byte cmd = 0x22;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetCarrier(AsyncSocketState state)
        {
            // Command 0x0F with an empty payload. C2First, C2End, UpdateFirst and UpdateEnd send
            // this before each SetCarrier.
            byte cmd = 0x0F;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置FastID功能
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetfastID(AsyncSocketState state, byte fastID)
        {
            // Command 0x21 with one byte. Its length is the only difference from GetRflink's empty
            // 0x21 frame.
            byte cmd = 0x21;
            byte[] data = new byte[] { fastID };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置 Carrie
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetCarrier(AsyncSocketState state, byte fastID)
        {
            // Command 0x05 with one byte. The parameter is named fastID, but it carries the
            // carrier value that C2First and the others pass as 1 or 0.
            byte cmd = 0x05;
            byte[] data = new byte[] { fastID };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #region KEEPALIVE
        /// <summary>
        /// 获取MAC设备类型
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetMACDev(AsyncSocketState state)
        {
            // Command 0x39 with an empty payload.
            byte cmd = 0x39;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取MQTT用户
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetMQTTUser(AsyncSocketState state)
        {
            // Command 0x46 with an empty payload. SetMQTTUser writes these values with 0x45.
            byte cmd = 0x46;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取MQTT服务器主题
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetMQTTTheme(AsyncSocketState state)
        {
            // Command 0x48 with an empty payload. SetMQTTTheme writes with 0x47.
            byte cmd = 0x48;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置MAC与设备的关联
        /// </summary>
        /// <param name="state"></param>
        /// <param name="strMac"></param>
        /// <param name="strDev"></param>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public string SetMACDev(AsyncSocketState state, string strMac, string strDev, UInt16 deviceType)
        {
            // Command 0x38 with a fixed two-byte prefix, then the MAC (dashes removed), the device
            // text decoded as hex, and the type, high byte first.
            byte cmd = 0x38;
            byte[] data1 = new byte[] { 0x69, 0x96 };
            byte[] Mac = this.cmd.StrToHexByte(strMac.Replace("-", ""));
            byte[] devtype = this.cmd.StrToHexByte(strDev);
            byte[] type = new byte[] { (byte)(deviceType >> 8), (byte)(deviceType) };
            byte[] data = new byte[data1.Length + Mac.Length + devtype.Length + type.Length];
            data1.CopyTo(data, 0);
            Mac.CopyTo(data, data1.Length);
            devtype.CopyTo(data, data1.Length + Mac.Length);
            type.CopyTo(data, data1.Length + Mac.Length + devtype.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #endregion

        public string SetBleVoltseg(AsyncSocketState state, int Voltseg2, int Voltseg1, int Voltseg0)
        {
            // Also command 0x38, with a different two-byte prefix. Each percentage is mapped
            // through GetVoltseg to two bytes, followed by four zero bytes, 12 bytes in all.
            byte cmd = 0x38;
            byte[] data1 = new byte[] { 0xA5, 0x5A };
            // For example, 100, 50 and 0 give 4150, 3810 and 3100, sent as 0x10 0x36, 0x0E 0xE2
            // and 0x0C 0x1C.
            byte[] Voltsegdata2 = intToBytes(GetVoltseg(Voltseg2));
            byte[] Voltsegdata1 = intToBytes(GetVoltseg(Voltseg1));
            byte[] Voltsegdata0 = intToBytes(GetVoltseg(Voltseg0));
            byte[] data2 = new byte[4];
            byte[] data = new byte[data1.Length + Voltsegdata2.Length + Voltsegdata1.Length + Voltsegdata0.Length + data2.Length];
            data1.CopyTo(data, 0);
            Voltsegdata2.CopyTo(data, data1.Length);
            Voltsegdata1.CopyTo(data, data1.Length + Voltsegdata2.Length);
            Voltsegdata0.CopyTo(data, data1.Length + Voltsegdata2.Length + Voltsegdata1.Length);
            data2.CopyTo(data, data1.Length + Voltsegdata2.Length + Voltsegdata0.Length + Voltsegdata1.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取电压值
        /// </summary>
        /// <param name="Percent"></param>
        /// <returns></returns>
        public int GetVoltseg(int Percent)
        {
            // Only the listed percentages map to a value. Anything else, such as 95, falls through
            // and returns 0.
            int Voltseg = 0;
            switch (Percent)
            {
                case 100:
                    Voltseg = 4150;
                    break;
                case 90:
                    Voltseg = 4100;
                    break;
                case 80:
                    Voltseg = 4020;
                    break;
                case 70:
                    Voltseg = 3950;
                    break;
                case 60:
                    Voltseg = 3870;
                    break;
                case 50:
                    Voltseg = 3810;
                    break;
                case 40:
                    Voltseg = 3760;
                    break;
                case 30:
                    Voltseg = 3650;
                    break;
                case 20:
                    Voltseg = 3550;
                    break;
                case 10:
                    Voltseg = 3440;
                    break;
                case 5:
                    Voltseg = 3280;
                    break;
                case 0:
                    Voltseg = 3100;
                    break;
            }
            return Voltseg;
        }
        public string SetDataMode(AsyncSocketState state, byte datamode, byte baudRate)
        {
            // Command 0x38 with its own two-byte prefix, followed by the mode and baud bytes.
            byte cmd = 0x38;
            byte[] data1 = new byte[] { 0x75, 0x83 };
            byte[] data = new byte[] { datamode, baudRate };
            byte[] data2 = new byte[data1.Length + data.Length];
            data1.CopyTo(data2, 0);
            data.CopyTo(data2, data1.Length);
            byte[] buffer = this.cmd.PackSelector(state, data2, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetDataMode(AsyncSocketState state,
            byte datamode,
            byte baudRate,
            byte ModbusAddr,
            byte ModbusBaudRate,
            byte ModbusCrcType,
            byte UserZone,
            byte[] Pwd,
            int UserStartAddr,
            byte UserLen)
        {
            // Only the low 16 bits of the start address are kept. For example, 0x0102 gives 0x01,
            // 0x02.
            byte[] addr = intToBytes(UserStartAddr);
            byte cmd = 0x38;
            // Fifteen bytes. The four zeros at 8-11 are placeholders for the password, and the
            // address is split around UserLen: high byte at 12, length at 13, low byte at 14.
            byte[] data = new byte[] {
                0x75,
                0x83,
                datamode,//透传模式
                baudRate,//波特率
                ModbusAddr,//Modbus地址
                ModbusBaudRate,//Modbus波特率
                ModbusCrcType,//Modbus校验类型
                UserZone,//用户数据区
                0,
                0,
                0,
                0,
                addr[0],
                UserLen,
                addr[1], }; //用户起始地址，用户读写长度
            // Copies the first four password bytes over indexes 8-11. Pwd shorter than four bytes
            // makes Array.Copy throw.
            Array.Copy(Pwd, 0, data, 8, 4); //权限密码accpwd
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #region 兼容数据采集模块的透传
        public string SetDataMode(AsyncSocketState state, byte Mark, int KeyNum, byte[] KEY)
        {
            // Command 0x38 with a 22-byte payload: prefix, Mark, KeyNum as two bytes high first,
            // 0x10, then KEY from index 6.
            byte cmd = 0x38;
            byte[] data = new byte[22];
            data[0] = 0xE3;
            data[1] = 0x6D;
            data[2] = Mark;
            byte[] num_temp = intToBytes(KeyNum);
            Array.Copy(num_temp, 0, data, 3, num_temp.Length);
            data[5] = 0x10;
            // KEY may fill up to 16 bytes, and shorter keys leave zeros at the end. A longer key
            // throws, and this method does not catch it.
            Array.Copy(KEY, 0, data, 6, KEY.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }


        #endregion
        /// <summary>
        /// 设置MQTT用户
        /// </summary>
        /// <param name="state"></param>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        /// <param name="keeptime"></param>
        /// <returns></returns>
        public string SetMQTTUser(AsyncSocketState state, string user, string pwd, ushort keeptime)
        {
            // User and password each take a fixed 32-byte slot, filled with zeros, followed by the
            // keep time high byte first, 66 bytes in all. A value that encodes to more than 32
            // bytes throws here.
            byte cmd = 0x45;
            byte[] data1 = new byte[32];
            System.Text.Encoding.Default.GetBytes(user).CopyTo(data1, 0);
            byte[] password = new byte[32];
            System.Text.Encoding.Default.GetBytes(pwd).CopyTo(password, 0);
            byte[] Keeptime = new byte[] { (byte)(keeptime >> 8), (byte)(keeptime) };
            byte[] data = new byte[data1.Length + password.Length + Keeptime.Length];
            data1.CopyTo(data, 0);
            password.CopyTo(data, data1.Length);
            Keeptime.CopyTo(data, data1.Length + password.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置MQTT设备的主题
        /// </summary>
        /// <param name="state"></param>
        /// <param name="theme"></param>
        /// <returns></returns>
        public string SetMQTTTheme(AsyncSocketState state, string theme)
        {
            // The theme gets one 16-byte slot, filled with zeros and encoded with
            // Encoding.Default. Longer text throws.
            byte cmd = 0x47;
            byte[] data1 = new byte[16];
            System.Text.Encoding.Default.GetBytes(theme).CopyTo(data1, 0);
            byte[] data = new byte[data1.Length];
            data1.CopyTo(data, 0);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public void Register(AsyncSocketState state)
        {
            // Forwards to the table, which owns registration of connection states.
            devinfo.Register(state);
        }
        #region EPC
        /// <summary>
        /// 设置工作模式
        /// </summary>
        /// <param name="state"></param>
        /// <param name="delay">韦根输入延时</param>
        /// <param name="weigand_en">韦根使能</param>
        /// <param name="weigand">韦根工作模式</param>
        /// <param name="mode_opt">模块工作模式</param>
        /// <param name="trigger">串口触发配置</param>
        /// <param name="single_loop">单次盘存或循环盘存</param>
        /// <param name="read_buzzer">读卡蜂鸣器开关</param>
        /// <param name="write_buzzer">通行蜂鸣器开关</param>
        /// <param name="heartbeat_en">心跳开关</param>
        /// <param name="send_duty">发送占空比</param>
        /// <param name="time">发送满载时间</param>
        /// <param name="fliter_type">过滤类型</param>
        /// <param name="fliter_time">过滤时间</param>
        /// <param name="check">有效性检测</param>
        /// <param name="checkdata1">数据1</param>
        /// <param name="checkdata2">数据2</param>
        /// <param name="alarmmode">  
        /// 告警配置  
        ///0 盘存到 1 次后告警；  
        ///1 盘存到 2 次后告警；  
        ///2 盘存到 3 次后告警；  
        ///3 盘存到 4 次后告警；  
        ///4 盘存到 5 次后告警；  
        ///5 盘存到 10 次后告警；  
        ///6 盘存到 20 次后告警；  
        ///7 盘存到 40 次后告警；  
        /// </param>
        /// <param name="count">摇摆次数</param>
        /// <param name="alerttime">执行次数</param>
        /// <returns></returns>
        public string SetWorkMode(byte delay, byte weigand_en, byte weigand, byte mode_opt, byte trigger, byte single_loop, byte read_buzzer, byte write_buzzer, byte heartbeat_en, byte send_duty, byte time, byte fliter_type, ushort fliter_time, byte check, byte checkdata1, byte checkdata2, byte alarmmode, byte count, byte alerttime)
        {
            // Unlike most broadcasts, this loop does not skip "NG" entries. It stops at the first
            // failed send and returns the last result, or "" for an empty table.
            string result = string.Empty;

            lock (devinfo._clients)
            {
                foreach (AsyncSocketState state in devinfo._clients)
                {
                    result = SetWorkMode(state, delay, weigand_en, weigand, mode_opt, trigger, single_loop, read_buzzer, write_buzzer, heartbeat_en, send_duty, time, fliter_type, fliter_time, check, checkdata1, checkdata2, alarmmode, count, alerttime);
                    if (result == ErrorNum.SEND_FAILE)
                    {
                        break;
                    }
                }
            }

            return result;
        }
        public string SetWorkMode(AsyncSocketState state, byte delay, byte weigand_en, byte weigand, byte mode_opt, byte trigger, byte single_loop, byte read_buzzer, byte write_buzzer, byte heartbeat_en, byte send_duty, byte time, byte fliter_type, ushort fliter_time, byte check, byte checkdata1, byte checkdata2, byte alarmmode, byte count, byte alerttime)
        {
            // Command 0x37. The filter time is split high byte first, so 500 becomes 0x01, 0xF4.
            byte cmd = 0x37;
            byte hfliter_time = (byte)(fliter_time >> 8);
            byte lfliter_time = (byte)fliter_time;
            // Twenty bytes. alarmmode is placed at index 14, before check and its two data bytes,
            // although it comes after them in the parameter list.
            byte[] data = new byte[] {delay,weigand_en,weigand,mode_opt,trigger,single_loop,read_buzzer,write_buzzer,heartbeat_en,
                                    send_duty,time,fliter_type,hfliter_time,lfliter_time,alarmmode,check,checkdata1,checkdata2,  //有效性检测相关参数
                                    count,alerttime};

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取工作模式
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetWorkMode(AsyncSocketState state)
        {
            // Command 0x34 with an empty payload. SetWorkMode writes with 0x37.
            byte cmd = 0x34;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取TagFocus
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetTagfocus(AsyncSocketState state)
        {
            // Command 0x2A with an empty payload.
            byte cmd = 0x2A;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取QT
        /// </summary>
        /// <param name="state"></param>
        /// <param name="pwd">访问密码(4B)</param>
        /// <param name="fliter">Flag命令</param>
        /// <param name="fliterlen">掩码长度</param>
        /// <param name="fliterdata">掩码数据</param>
        /// <returns></returns>
        public string GetQT(AsyncSocketState state, byte[] pwd, byte[] fliter, byte[] fliterlen, byte[] fliterdata)
        {
            // Command 0x27. The four caller arrays are concatenated as given, so their lengths
            // alone decide the payload.
            byte cmd = 0x27;
            byte[] data = new byte[pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length];
            pwd.CopyTo(data, 0);
            fliter.CopyTo(data, pwd.Length);
            fliterlen.CopyTo(data, pwd.Length + fliter.Length);
            fliterdata.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置QT
        /// </summary>
        /// <param name="state"></param>
        /// <param name="qt">QT参数</param>
        /// <returns></returns>
        public string SetQT(AsyncSocketState state, QTParameter qt)
        {
            // Same command 0x27 as GetQT. The password, filter and write data are hex text in the
            // QTParameter.
            byte cmd = 0x27;
            byte[] pwd = this.cmd.StrToHexByte(qt.password);
            byte[] fliterdata = this.cmd.StrToHexByte(qt.data);
            byte[] writedata = this.cmd.StrToHexByte(qt.writedata);
            byte[] startadd = new byte[] { (byte)(qt.startadd >> 8), (byte)(qt.startadd) };
            byte[] len = new byte[] { (byte)(qt.len >> 8), (byte)(qt.len) };
            // The filter length is its byte count in one byte, unlike the two-byte length used by
            // ReadTags.
            byte[] fliterlen = new byte[] { (byte)(fliterdata.Length) };
            byte[] fliter = new byte[] { qt.flitertype };
            byte[] flag = new byte[] { qt.flag };
            // Packs distance into bit 0, memorymap into bit 1 and save into bit 2. For example,
            // distance 1, memorymap 0, save 1 gives 0x05.
            byte[] degree = new byte[] { (byte)(qt.distance | qt.memorymap << 1 | qt.save << 2) };
            byte[] bank = new byte[] { qt.bank };
            // The constant 5 covers the five single bytes: filter flag, filter length, flag,
            // degree and bank. The order is password, filter flag, filter length, filter, flag,
            // degree, bank, start(2), length(2), write data.
            byte[] data = new byte[pwd.Length + fliterdata.Length + writedata.Length + startadd.Length + len.Length + 5];
            pwd.CopyTo(data, 0);
            fliter.CopyTo(data, pwd.Length);
            fliterlen.CopyTo(data, pwd.Length + fliter.Length);
            fliterdata.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length);
            flag.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length);
            degree.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length + flag.Length);
            bank.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length + flag.Length + degree.Length);
            startadd.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length + flag.Length + bank.Length + degree.Length);
            len.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length + flag.Length + degree.Length + bank.Length + startadd.Length);
            writedata.CopyTo(data, pwd.Length + fliter.Length + fliterlen.Length + fliterdata.Length + flag.Length + bank.Length + degree.Length + startadd.Length + len.Length);

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取EPC号
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetEPC(AsyncSocketState state)
        {
            // Command 0x44 with a single zero byte.
            byte cmd = 0x44;
            byte[] data = new byte[1];
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置EPC号
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetEPC(AsyncSocketState state, string epc)
        {
            // Command 0x43. The payload is one length byte followed by the EPC bytes.
            byte cmd = 0x43;
            byte[] data1 = this.cmd.StrToHexByte(epc);
            byte[] data = new byte[data1.Length + 1];
            // The length is in 16-bit words, so a 12-byte EPC is sent with 6. An odd byte count
            // rounds down.
            data[0] = (byte)(data1.Length / 2);
            data1.CopyTo(data, 1);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #endregion
        public string AntCheck(AsyncSocketState state, byte Ant_State)
        {
            // Command 0xFE with 0x01, 0x00 and the state byte. SetReadTagMode sends 0xFE with
            // 0x00, 0x00 and a mode instead.
            byte cmd = 0xFE;
            byte[] data = new byte[] { 0x01, 0x00, Ant_State };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string ReadTagTemp(AsyncSocketState state, byte State)
        {
            // Command 0xF6 with subfunction 0x01, the state byte and three zero bytes. The
            // sensor-tag methods use the same five-byte shape.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x01, State, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetReadTagMode(AsyncSocketState state, byte mode)
        {
            // Command 0xFE with 0x00, 0x00 and the mode byte.
            byte cmd = 0xFE;
            byte[] data = new byte[] { 0x00, 0x00, mode };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetReadTagModes(AsyncSocketState state, byte mode)
        {
            // Command 0x24 with the mode as the only byte.
            byte cmd = 0x24;
            byte[] data = new byte[] { mode };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetModuleVersion_9200(AsyncSocketState state)
        {
            // Built by hand. Byte 4 is the sum of bytes 1 to 3 (0xFE + 0x01 + 0x82 wraps to 0x81),
            // followed by 0x0D 0x0A.
            byte[] buffer = new byte[7];
            buffer[0] = 0xBB;
            buffer[1] = 0XFE;
            buffer[2] = 0X01;
            buffer[3] = 0X82;
            buffer[4] = 0X00;
            for (int i = 1; i < 4; i++)
                buffer[4] += buffer[i];
            buffer[5] = 0x0D;
            buffer[6] = 0x0A;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SetModuleVersion_9200(AsyncSocketState state, byte Data5, byte Data6, byte Data7, byte Data8)
        {
            // Fifteen bytes built by hand. The checksum at index 12 adds bytes 1 to 11 and wraps
            // at 256.
            byte[] buffer = new byte[15];
            buffer[0] = 0xBB;
            buffer[1] = 0XFE;
            buffer[2] = 0x09;
            buffer[3] = 0x02;
            buffer[4] = 0xAC;
            buffer[5] = 0xB6;
            buffer[6] = 0x93;
            buffer[7] = 0x65;
            buffer[8] = Data5;
            buffer[9] = Data6;
            buffer[10] = Data7;
            buffer[11] = Data8;
            buffer[12] = 0;
            for (int i = 1; i < 12; i++)
                buffer[12] += buffer[i];
            buffer[13] = 0x0D;
            buffer[14] = 0x0A;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }



        public string GetGPIOData(AsyncSocketState state)
        {
            // Command 0x55 with 0x21, 0x00. SetGPIOData writes with 0x20.
            byte cmd = 0x55;
            byte[] data = new byte[] { 0x21, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SetGPIOData(AsyncSocketState state,string gpio,  byte baud1, byte baud4, byte baud5,byte hearttime)
        {
            byte cmd = 0x55;
            // gpio must be at least 16 characters of '0' and '1'. The first eight form the first
            // byte and the next eight the second, so "0000000100000010" gives 1 and 2.
            int gpio1 = Convert.ToInt32(gpio.Substring( 0,8),2);
            byte gpio3 = (byte)(gpio1);
            int gpio2 = Convert.ToInt32(gpio.Substring(8,8),2);
            byte gpio4 = (byte)(gpio2);
            byte[] data = new byte[] { 0x20, 0x00, //透传端口设置,0x00 = 全部端口
            gpio3,       //固定端口0IO状态
            gpio4,//固定端口1IO状态                          
            baud1,//R2000串口速率
            0X00,       //读器模组类型：0x00 = 125k	
            baud4,      //串口1  速率		
	        baud5,      //串口  2速率
            0X00,       //高频读器类型保留，填写0固定值	
	        hearttime,  //GPIO端口0IO持续状态改变时间
            0X00 ,       //GPIO端口1IO持续状态改变时间
	        0X00,       //主机 掉电不初始化
	        0x00,
             0x00        //增加协议切换选项  0x00：DC协议   0x01：485协议   0X02：RJ协议
            };
            // The payload is the 14 bytes listed above, in that order.
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string Send_ThroughData(AsyncSocketState state, byte port,byte[] throughdata)
        {
            // Command 0x55: the port byte, a zero, then the pass-through data as given.
            byte cmd = 0x55;
            byte[] data = new byte[throughdata.Length+2];      
            data[0] =  port;      
            data[1] = 0x00;
            Array.Copy(throughdata,0,data,2,throughdata.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string Send_ThroughData(AsyncSocketState state, byte port,
            byte gpio_num,              //选择执行GPIO输出的端口，0为GPIO1端口，1为GPIO1端口
            byte start_state,         //第一个GPIO输出的端口的状态
            byte end_state,           //第二个GPIO输出的端口的状态
            byte num,                  //状态改变的次数，最大255次，最小一次
            byte[] start_keeptime,  //第一个状态下状态持续时间，
            byte[] end_keeptime)     //第二个状态下状态持续时间，
        {
            // Ten bytes. Each keep time takes the first two bytes of its array, which must have at
            // least two elements.
            byte cmd = 0x55;

            byte[] data = new byte[] { port,      //透传端口0为全部端口
													 0x00,       //固定0
													 gpio_num,           //选择执行GPIO输出的端口，0为GPIO1端口，1为GPIO1端口
                                                     start_state,   //第一个GPIO输出的端口的状态
                                                     end_state,     //第二个GPIO输出的端口的状态
                                                     num,           //状态改变的次数，最大255次，最小一次
                                                     start_keeptime[0],start_keeptime[1],   //第一个状态下状态持续时间，
                                                     end_keeptime[0],end_keeptime[1]        //第二个状态下状态持续时间，
                                                    };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 重启设备
        /// </summary>
        /// <param name="state"></param>
        /// <param name="part">0 为重启 485  、1为重启 GPIO、2 位重启引脚电平自动检测、3位重启 DC 信号输出</param>
        /// <param name="time">重启时间：1～65535: 1mS～65535ms: 65.53s ;有效单位：1ms ;二进制MSB、LSB</param>
        /// <returns></returns>
        public string ResetDev(AsyncSocketState state, byte part, byte[] time)
        {
            // Command 0x55 with subcommand 0x2d, a fixed two-byte marker, the part byte, then
            // time[0] and time[1] as given.
            byte cmd = 0x55;
            byte[] data = new byte[] { 0x2d,
                                                 0X00,
                                                 0x79,      //触发标志 1
	                                             0x97,      //触发标志 1
                                                 part,      //可以选择 485 、GPIO、 引脚重启
	                                             time[0],   //重启时间高位
                                                 time[1]    //重启时间低位
                                                    };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string ReadNetName(AsyncSocketState state)
        {
            // Command 0x56 with 0x00.
            byte cmd = 0x56;
            byte[] data = new byte[1] { 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string WriteNetName(AsyncSocketState state, byte[] NetName)
        {
            // Command 0x56: 0x01, the name length as one byte, then the name bytes. A 10-byte name
            // gives a 12-byte payload.
            byte cmd = 0x56;
            byte[] data = new byte[NetName.Length + 2];      
            data[0] = 0x01;      
            data[1] = (byte)(NetName.Length);
            Array.Copy(NetName, 0, data, 2, NetName.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string CloseNetName(AsyncSocketState state)
        {
            // The same bytes WriteNetName produces for an empty name: 0x01 followed by a zero
            // length.
            byte cmd = 0x56;
            byte[] data = new byte[] { 0x01, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 启动四通道多次盘点指令
        /// </summary>
        /// <param name="state"></param>
        /// <param name="Ant"></param>
        /// <param name="SpliterNum"></param>
        /// <returns></returns>
        public string StartSpliterMuiltEPC(AsyncSocketState state, byte Ant, byte SpliterNum)
        {
            // Command 0x4f with the antenna, the count and two zero bytes.
            // SetSpliterAntMuiltEPCMode sends an identical frame.
            byte cmd = 0x4f;
            byte[] data = new byte[] { Ant, SpliterNum, 0, 0 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SetSpliterAntMuiltEPCMode(AsyncSocketState state, byte Ant, byte SpliterNum)
        {
            // Same command and payload as StartSpliterMuiltEPC.
            byte cmd = 0x4f;
            byte[] data = new byte[] { Ant, SpliterNum, 0, 0 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string GetSpliterMode(AsyncSocketState state)
        {
            // Command 0x2F with an empty payload. SetSpliterMode writes with 0x2E.
            byte cmd = 0x2F;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SetSpliterMode(AsyncSocketState state, byte mode)
        {
            // Command 0x2E with the mode byte.
            byte cmd = 0x2E;
            byte[] data = new byte[] { mode };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 0x31
        /// 读取四通道天线与工作状态信息；
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetSpliterWorkAntAndWorkState(AsyncSocketState state)
        {
            // Command 0x31 with an empty payload.
            byte cmd = 0x31;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 0x30
        /// 配置四通道工作天线与工作状态信息；
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetSpliterWorkAntAndWorkState(AsyncSocketState state, byte save, byte[] WorkAnt, int[] WorkTime)
        {
            // 193 = 1 + 64 × 3 bytes: the save flag, then for each of 64 slots the antenna byte
            // and the time as two bytes, high first. Both arrays need at least 64 elements.
            byte cmd = 0x30;
            byte[] data = new byte[193];
            data[0] = save;
            int index = 1;
            for (int i = 0; i < 64; i++)
            {
                data[index] = WorkAnt[i]; index++;
                // Only the low 16 bits of each time are sent, so 300 becomes 0x01, 0x2C.
                data[index] = (byte)(WorkTime[i] >> 8); index++;
                data[index] = (byte)(WorkTime[i]); index++;
            }
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 0x35
        /// 多次盘点功率配置
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetSpliterPower(AsyncSocketState state)
        {
            // Command 0x35 with an empty payload. SetSpliterPower writes with 0x32.
            byte cmd = 0x35;
            byte[] data = new byte[] { };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetSpliterPower(AsyncSocketState state, byte[] power)
        {
            // 128 bytes: each of the 64 power values written twice in a row. power needs at least
            // 64 elements.
            byte cmd = 0x32;
            byte[] data = new byte[128];
            int index = 0;
            for (int i = 0; i < 64; i++)
            {
                data[index] = power[i]; index++;
                data[index] = power[i]; index++;
            }
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;

        }

        /// <summary>
        /// 开启LTU感应式标签百叶窗盘点指令,功能号0x02;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string START_Read_Sensor_Tags_LTU31(AsyncSocketState state)
        {
            // Command 0xF6, subfunction 0x02, with the second byte 1 to start. The matching STOP
            // method differs only in that byte.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x02, 0x01, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 关闭LTU感应式标签百叶窗盘点指令,功能号0x02;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string STOP_Read_Sensor_Tags_LTU31(AsyncSocketState state)
        {
            // Same frame as the start method, with the second byte 0.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 开启resistive感应式标签百叶窗盘点指令,功能号0x20;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string START_Read_Sensor_Tags_RFM(AsyncSocketState state)
        {
            // Subfunction 0x20 of 0xF6, second byte 1.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x20, 0x01, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 关闭resistive感应式标签百叶窗盘点指令,功能号0x20;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string STOP_Read_Sensor_Tags_RFM(AsyncSocketState state)
        {
            // Subfunction 0x20 with second byte 0.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x20, 0x00, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 开启NMV2D感应式标签百叶窗盘点指令,功能号0x30;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string START_Read_Sensor_Tags_NMV2D(AsyncSocketState state)
        {
            // Subfunction 0x30 of 0xF6, second byte 1.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x30, 0x01, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 关闭NMV2D感应式标签百叶窗盘点指令,功能号0x30;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string STOP_Read_Sensor_Tags_NMV2D(AsyncSocketState state)
        {
            // Subfunction 0x30 with second byte 0.
            byte cmd = 0xF6;
            byte[] data = new byte[] { 0x30, 0x00, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 开启感应式标签百叶窗盘点指令,功能号0x30、0x20、0x02;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string START_Read_Sensor_Tags(AsyncSocketState state, byte TagsType)
        {
            // General form of the three start methods. TagsType goes where they hard-code 0x02,
            // 0x20 or 0x30.
            byte cmd = 0xF6;
            byte[] data = new byte[] { TagsType, 0x01, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 关闭感应式标签百叶窗盘点指令,功能号0x30、0x20、0x02;
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string STOP_Read_Sensor_Tags(AsyncSocketState state, byte TagsType)
        {
            // General form of the stop methods, with second byte 0.
            byte cmd = 0xF6;
            byte[] data = new byte[] { TagsType, 0x00, 0x00, 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SetFarsense(AsyncSocketState state, int starttime, int endtime)
        {
            // Command 0x9A: a zero byte, then each time as two bytes, high first.
            byte cmd = 0x9A;
            byte[] data = new byte[] { 0x00,
                (byte)(starttime >> 8), (byte)(starttime),//反转时间  大于0 有效
                (byte)(endtime >> 8), (byte)(endtime)//正转时间  大于0 有效
            };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 归属地编码设置
        /// </summary>
        /// <param name="state"></param>
        /// <param name="time"></param>范围【1-20】s,如果小于1s按照1s设置,值越大框子稳定性越好。
        /// <param name="rssi"></param> 范围【20-80】:如果小于20默认行20,值越小精准度越好,精准度越高越容易少读数据
        /// <param name="codingdata"></param>4字节编码范围[00-63]， 共4个字节，如果某个字节为不0，表示其他字节在此字节后均无效
        /// <returns></returns>
        public string WriteAreaCoding(AsyncSocketState state, byte time, byte rssi, string codingdata)
        {
            // Subcommand 0x20 of 0x51. Bytes 4-6 stay zero, and the payload is 8 bytes plus the
            // coding bytes, 12 for four coding bytes.
            byte cmd = 0x51;
            byte[] coding = this.cmd.StrToHexByte(codingdata);
            // The coding bytes start at 7 and a 0 follows them.
            byte[] data = new byte[coding.Length + 2 + 4 + 1 + 1];
            data[0] = 0x20;//设置
            data[1] = 0x00;
            data[2] = time; data[3] = rssi;
            Array.Copy(coding, 0, data, 2 + 4 + 1, coding.Length);
            data[data.Length - 1] = 0x00;
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 归属地编码读取
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string ReadAreaCoding(AsyncSocketState state)
        {
            // Subcommand 0x21 of 0x51, which reads back what WriteAreaCoding set.
            byte cmd = 0x51;

            byte[] data = new byte[] { 0x21, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 握手
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string ShakeHands(AsyncSocketState state, byte[] D1234)
        {
            // Command 0x7D. The caller's array is framed as it is.
            byte cmd = 0x7D;
            byte[] data = D1234;
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置波特率
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetR2000Baud(AsyncSocketState state, byte baud)
        {
            // Command 0x23 with one baud byte. Set9200Baud sends an identical frame.
            byte cmd = 0x23;
            byte[] data = new byte[] { baud };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置波特率
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string Set9200Baud(AsyncSocketState state, byte baud)
        {
            // Same command and payload as SetR2000Baud.
            byte cmd = 0x23;
            byte[] data = new byte[] { baud };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 定时盘点控制功能
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetTimingMode(AsyncSocketState state)
        {
            // Subcommand 0x13 of 0x51. SetTimingMode writes with 0x11.
            byte cmd = 0x51;
            byte[] data = new byte[] { 0x13, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SetTimingMode(AsyncSocketState state, int WorkTime, int StopTime)
        {
            // 34 bytes: subcommand 0x11, a zero, then the two times as four bytes each, low byte
            // first. Bytes 10-33 stay zero.
            byte cmd = 0x51;
            // For example, 1000 (0x03E8) is sent as E8 03 00 00. This is the reverse of the byte
            // order intToBytes uses.
            byte[] data1 = intToBytes_TimingTime(WorkTime);
            byte[] data2 = intToBytes_TimingTime(StopTime);
            byte[] data = new byte[34];
            data[0] = 0x11;
            data[1] = 0x00;
            Array.Copy(data1, 0, data, 2, 4);
            Array.Copy(data2, 0, data, 6, 4);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置带gpio输出定时器
        /// </summary>
        /// <param name="state"></param>
        /// <param name="WorkTime"></param>
        /// <param name="StopTime"></param>
        /// <param name="GpioState"></param>
        /// <param name="GpioOutPutTime"></param>
        /// <returns></returns>
        public string SetTimingModeAndGpioOutPut(AsyncSocketState state, long WorkTime, long StopTime, byte GpioState, int GpioOutPutTime)
        {
            // Same 34-byte layout as SetTimingMode. The GPIO state goes at index 10, and the
            // output time at 11-12, high byte first.
            byte cmd = 0x51;
            byte[] data1 = intToBytes_TimingTime(WorkTime);
            byte[] data2 = intToBytes_TimingTime(StopTime);
            byte[] data3 = intToBytes(GpioOutPutTime);
            byte[] data = new byte[34];
            data[0] = 0x11;
            data[1] = 0x00;
            Array.Copy(data1, 0, data, 2, 4);
            Array.Copy(data2, 0, data, 6, 4);
            data[10] = GpioState;
            Array.Copy(data3, 0, data, 11, 2);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取本阅读器的身份ID
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetBYDID(AsyncSocketState state)
        {
            // Command 0x57 with 0x81 to read. SetBYDID writes with 0x01.
            byte cmd = 0x57;
            byte[] data = new byte[] { 0x81 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 配置本阅读器的身份ID
        /// </summary>
        /// <param name="state"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string SetBYDID(AsyncSocketState state, byte[] ID)
        {
            // Seventeen bytes: 0x01 and the first 16 ID bytes. A shorter ID makes Array.Copy
            // throw.
            byte cmd = 0x57;
            byte[] data = new byte[17];
            data[0] = 0x01;
            Array.Copy(ID, 0, data, 1, 16);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 获取目前区域内的标签数据
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetPRIRALORTagsContent(AsyncSocketState state)
        {
            // Command 0x58 with two zero bytes.
            byte cmd = 0x58;
            byte[] data = new byte[] { 0x00, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 配置读写器操作标签的超时时间
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetReadWriteTimeOut(AsyncSocketState state)
        {
            // Command 0x15 with 0x00, 0x01 to read. The write form below uses 0x00, 0x00.
            byte cmd = 0x15;
            byte[] data = new byte[] { 0x00, 0x01 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SetReadWriteTimeOut(AsyncSocketState state, int readOutTime, int writeOutTime)
        {
            // Each timeout is cut to its low 16 bits and sent high byte first.
            byte cmd = 0x15;
            byte[] data1 = intToBytes(readOutTime);
            byte[] data2 = intToBytes(writeOutTime);
            byte[] data = new byte[] { 0x00, 0x00, data1[0], data1[1], data2[0], data2[1] };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// rssi阈值滤波的配置
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string Get9200RssiConfig(AsyncSocketState state)
        {
            // Command 0x15 with 0x01, 0x01. Set9200RssiConfig uses 0x01, 0x00 followed by the
            // value.
            byte cmd = 0x15;
            byte[] data = new byte[] { 0x01, 0x01 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string Set9200RssiConfig(AsyncSocketState state, byte RssiState)
        {
            // Three bytes: 0x01, 0x00 and the state.
            byte cmd = 0x15;
            byte[] data = new byte[] { 0x01, 0x00, RssiState };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 查询wifi模块的mac地址
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetWifiMAC(AsyncSocketState state)
        {
            // Subcommand 0x20 of 0x51 with 0x01 to read. SetWifiMAC uses 0x00 followed by data.
            byte cmd = 0x51;
            byte[] data = new byte[] { 0x20, 0x01 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 设置wifi模块的mac地址
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetWifiMAC(AsyncSocketState state, byte[] code, byte[] mac)
        {
            // Sixteen bytes: 0x20, 0x00, two code bytes, then 12 MAC bytes. Shorter arrays make
            // Array.Copy throw.
            byte cmd = 0x51;
            byte[] data = new byte[16];
            data[0] = 0x20; data[1] = 0x00;
            Array.Copy(code, 0, data, 2, 2);
            Array.Copy(mac, 0, data, 4, 12);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string AssignAntReadTags(AsyncSocketState state, byte antid, string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen)
        {
            // Same fields and checks as ReadTags, sent under command 0x15 with a three-byte prefix
            // of 0x02, 0x00 and the antenna ID.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte cmd = 0x15;//read command
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[2];
            startAdd_B[0] = (byte)(startAdd >> 8);
            startAdd_B[1] = (byte)startAdd;
            byte[] datalen_B = new byte[2];
            datalen_B[0] = (byte)(datalen >> 8);
            datalen_B[1] = (byte)datalen;
            int fliterdatalen = fliterdata.Length;
            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit

            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            if (state.isScrambleTag)
            {
                fliterdataArray = ScrambleTag.FilterDataAlgorithm(fliterdataArray);
                Lenfliterdata = (ushort)fliterdataArray.Length;
                filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
                filterlen[1] = (byte)Lenfliterdata; //low 8bit
            }

            byte[] data = new byte[3+accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length + startAdd_B.Length + datalen_B.Length];

            // The prefix occupies bytes 0-2, which is why every later offset adds 3.
            data[0] = 0x02; data[1] = 0x00; data[2] = antid;
            accpwd.CopyTo(data, 3);
            filter.CopyTo(data, 3 + accpwd.Length);
            filterlen.CopyTo(data, 3 + accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(data, 3 + accpwd.Length + filter.Length + filterlen.Length);
            bank_B.CopyTo(data, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(data, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length);
            datalen_B.CopyTo(data, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length + bank_B.Length + startAdd_B.Length);

            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string AssignAntWriteTags(AsyncSocketState state,byte antid ,string str_pwd, byte fliter, string fliterdata, byte bank, ushort startAdd, ushort datalen, string data)
        {
            // Same rules as WriteTags, including padding to datalen words and scrambling. The
            // frame goes under 0x15 with 0x03, 0x00 and the antenna ID in front.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }
            byte[] accpwd = new byte[4];
            accpwd[0] = (byte)(pwd >> 24);
            accpwd[1] = (byte)(pwd >> 16);
            accpwd[2] = (byte)(pwd >> 8);
            accpwd[3] = (byte)pwd;
            byte[] filter = { fliter };
            byte[] filterlen = new byte[2];
            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[2];
            startAdd_B[0] = (byte)(startAdd >> 8);
            startAdd_B[1] = (byte)startAdd;
            byte[] lenlen = new byte[2];
            lenlen[0] = (byte)(datalen >> 8);
            lenlen[1] = (byte)datalen;

            if (fliterdata.Length % 4 != 0)
            {
                return "ERROR";
            }
            ushort Lenfliterdata = (ushort)(fliterdata.Length / 2);//proccess every 4bit,then count 2bit
            filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
            filterlen[1] = (byte)Lenfliterdata; //low 8bit
            byte[] fliterdataArray = this.cmd.StrToHexByte(fliterdata);
            byte[] dataByte = new byte[datalen * 2];
            byte[] dataByte2 = this.cmd.StrToHexByte(data);
            Array.Copy(dataByte2, 0, dataByte, 0, dataByte2.Length);
            byte cmd = 0x15;
            if (state.isScrambleTag)
            {
                fliterdataArray = ScrambleTag.FilterDataAlgorithm(fliterdataArray);
                try
                {
                    if (bank == 0x01 && startAdd == 0x02 || bank == 0x03)
                        dataByte = ScrambleTag.WriteDataAlgorithm(dataByte2);
                }
                catch (Exception ex)
                {
                    Command.ShowEPCEventArgs Datetime = new Command.ShowEPCEventArgs("报错:" + ex.ToString());
                    this.cmd.showEPC(Datetime);
                }
                Lenfliterdata = (ushort)fliterdataArray.Length;
                filterlen[0] = (byte)(Lenfliterdata >> 8);//high 8bit
                filterlen[1] = (byte)Lenfliterdata; //low 8bit
            }
            byte[] buffer = new byte[3+accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length + lenlen.Length + dataByte.Length];
            // The 0x03 here, against 0x02 in AssignAntReadTags, is what separates the write from
            // the read under the same command byte.
            buffer[0] = 0x03; buffer[1] = 0x00;
            buffer[2] = antid;
            accpwd.CopyTo(buffer, 3);
            filter.CopyTo(buffer, 3 + accpwd.Length);
            filterlen.CopyTo(buffer, 3 + accpwd.Length + filter.Length);
            fliterdataArray.CopyTo(buffer, 3 + accpwd.Length + filter.Length + filterlen.Length);
            bank_B.CopyTo(buffer, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(buffer, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length);
            lenlen.CopyTo(buffer, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length);
            dataByte.CopyTo(buffer, 3 + accpwd.Length + filter.Length + filterlen.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length + lenlen.Length);

            byte[] Buffer = this.cmd.PackSelector(state, buffer, cmd);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 获取站点参数
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetRmModeParam(AsyncSocketState state)
        {
            // Subcommand 0x40 of 0x51 with a zero. SetRmModeParam writes with 0x41.
            byte cmd = 0x51;
            byte cmd1 = 0x40;
            byte[] data = new byte[2] { cmd1, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置站点参数
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string SetRmModeParam(AsyncSocketState state, byte[] SiteAddr, byte ScaleAddr, byte TimeIntervel, byte ReCount, byte WeighState, int PlatformVer, int CmdVer)
        {
            // Only the last two bytes of Conversion.intToBytes' result are used for the version.
            byte[] ver = Conversion.intToBytes(PlatformVer);
            byte[] version = new byte[2] { ver[2], ver[3] };
            byte cmd = 0x51;
            byte cmd1 = 0x41;
            // Twenty-two bytes: the subcommand, a zero, SiteAddr from index 2, then the 12 param
            // bytes. SiteAddr must be 8 bytes for everything to fit; a longer one makes CopyTo
            // throw.
            byte[] data = new byte[16 + 4 + 2];
            // CmdVer is cut to one byte. The last three bytes stay zero.
            byte[] param = new byte[] { ScaleAddr, TimeIntervel, ReCount, WeighState, version[0], version[1], 0x5C, 0xB2, (byte)CmdVer, 0x00, 0x00, 0x00, };
            data[0] = cmd1;
            SiteAddr.CopyTo(data, 2);
            param.CopyTo(data, 2 + SiteAddr.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取设备感应状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetDeviceDetectionState(AsyncSocketState state)
        {
            // Subcommand 0x43 of 0x51 with a zero.
            byte cmd = 0x51;
            byte cmd1 = 0x43;
            byte[] data = new byte[2] { cmd1, 0x00 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 幕墙盘存时间设置
        /// </summary>
        /// <param name="state"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public string SetRmModeTime(AsyncSocketState state, byte[] time)
        {
            // Subcommand 0x42 of 0x51 with a zero and the first four bytes of time.
            byte cmd = 0x51;
            byte cmd1 = 0x42;

            byte[] data = new byte[] { cmd1, 0x00, time[0], time[1], time[2], time[3] };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取垃圾桶EPC以及时间
        /// </summary>
        /// <param name="state"></param>
        /// <param name="Addr485"></param>
        /// <returns></returns>
        public string GetTrashEpcAndTime(AsyncSocketState state, byte Addr485)
        {
            // Subcommand 0x71 of 0x51 followed by the 485 address.
            byte cmd = 0x51;
            byte cmd1 = 0x71;

            byte[] data = new byte[] { cmd1, Addr485 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置垃圾桶485地址
        /// </summary>
        /// <param name="state"></param>
        /// <param name="Addr485"></param>
        /// <param name="NewAddr485"></param>
        /// <returns></returns>
        public string SetTrash485Addr(AsyncSocketState state, byte Addr485, byte NewAddr485)
        {
            // Subcommand 0x72: the current address followed by the new one.
            byte cmd = 0x51;
            byte cmd1 = 0x72;

            byte[] data = new byte[] { cmd1, Addr485, NewAddr485 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 获取垃圾桶485地址和时间
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetTrash485AddrAndTime(AsyncSocketState state, byte Addr485)
        {
            // Subcommand 0x73 followed by the 485 address.
            byte cmd = 0x51;
            byte cmd1 = 0x73;

            byte[] data = new byte[] { cmd1, Addr485 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 设置垃圾桶时间
        /// </summary>
        /// <param name="state"></param>
        /// <param name="Addr485"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        public string SetTrash485Time(AsyncSocketState state, byte Addr485, byte[] time)
        {
            // Subcommand 0x75: the address, then four time bytes. time needs at least four
            // elements.
            byte cmd = 0x51;
            byte cmd1 = 0x75;
            byte[] data = new byte[] { cmd1, Addr485, time[0], time[1], time[2], time[3] };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        ///0x51 EPCC1G2指定射频前端多次盘点参数获取指令
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetSpecifiedMultiTagsConfig(AsyncSocketState state)
        {
            // Subcommand 0x51 of command 0x51 with a zero. SetSpecifiedMultiTagsConfig writes with
            // 0x50.
            byte cmd = 0x51;
            byte cmd1 = 0x51;
            byte data1 = 0x00;
            byte[] data = new byte[] { cmd1, data1 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 0x50 EPCC1G2指定射频前端多次盘点参数配置指令
        /// </summary>
        /// <param name="flag"></param>
        /// <param name="StartCmdArray"></param>
        /// <param name="RespondCmdArray"></param>
        /// <param name="StopCmdArray"></param>
        /// <returns></returns>
        public string SetSpecifiedMultiTagsConfig(AsyncSocketState state, byte flag, byte[] StartCmdArray, byte[] RespondCmdArray, byte[] StopCmdArray)
        {
            // Subcommand 0x50, a zero, the flag, then the three caller arrays concatenated in
            // order.
            byte cmd = 0x51;
            byte cmd1 = 0x50;
            byte data1 = 0x00;
            byte[] data = new byte[3 + StartCmdArray.Length + RespondCmdArray.Length + StopCmdArray.Length];
            data[0] = cmd1;
            data[1] = data1;
            data[2] = flag;
            StartCmdArray.CopyTo(data, 3);
            RespondCmdArray.CopyTo(data, 3 + StartCmdArray.Length);
            StopCmdArray.CopyTo(data, 3 + StartCmdArray.Length + RespondCmdArray.Length);
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }


        /// <summary>
        /// 读取读写器当前电池电压
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string GetReaderBatteryVoltage(AsyncSocketState state)
        {
            // Subcommand 0x60 of 0x51 with a zero.
            byte cmd = 0x51;
            byte cmd1 = 0x60;
            byte data1 = 0x00;
            byte[] data = new byte[] { cmd1, data1 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// SM7协议速写写RFID标签数据，命令字：0x59
        /// </summary>
        /// <param name="state"></param>
        /// <param name="ant"></param>
        /// <param name="str_pwd"></param>
        /// <param name="fliter"></param>
        /// <param name="filterDataLen"></param>
        /// <param name="filterdata"></param>
        /// <param name="bank"></param>
        /// <param name="startAdd"></param>
        /// <param name="datalen"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string SM7WriteTags(AsyncSocketState state, byte ant, string str_pwd, byte fliter, byte filterDataLen, string filterdata, byte bank, ushort startAdd, byte datalen, string data)
        {
            // Uses its own layout under command 0x59. The caller supplies the filter length byte,
            // which is not computed from the filter.
            uint pwd = 0;
            if (str_pwd != "")
            {
                HexToDec(str_pwd, ref pwd);
            }

            byte[] accpwd = new byte[] { (byte)(pwd >> 24), (byte)(pwd >> 16), (byte)(pwd >> 8), (byte)pwd };

            byte[] antid = new byte[] { ant };
            byte[] flitertype = new byte[] { fliter };
            byte[] lenfliterData = new byte[] { filterDataLen };
            // Only the whole-word check is shared with ReadTags. Otherwise filterDataLen is sent
            // as given.
            if (filterdata.Length % 4 != 0)
            {
                return "ERROR";
            }

            byte[] fliterdataArray = this.cmd.StrToHexByte(filterdata);



            byte[] bank_B = { bank };
            byte[] startAdd_B = new byte[] { (byte)(startAdd >> 8), (byte)startAdd };
            byte[] cmdlen = new byte[] { datalen };
            byte[] dataByte = this.cmd.StrToHexByte(data);

            // The extra 1 is a leading byte that stays zero. Fields follow from index 1.
            byte[] buffer = new byte[1 + antid.Length + flitertype.Length + lenfliterData.Length + fliterdataArray.Length
                + bank_B.Length + startAdd_B.Length + cmdlen.Length + dataByte.Length + accpwd.Length];

            antid.CopyTo(buffer, 1);
            flitertype.CopyTo(buffer, 1 + antid.Length);
            lenfliterData.CopyTo(buffer, 1 + antid.Length + flitertype.Length);
            fliterdataArray.CopyTo(buffer, 1 + antid.Length + flitertype.Length +
                lenfliterData.Length);
            bank_B.CopyTo(buffer, 1 + antid.Length + flitertype.Length +
                lenfliterData.Length + fliterdataArray.Length);
            startAdd_B.CopyTo(buffer, 1 + antid.Length + flitertype.Length +
                lenfliterData.Length + fliterdataArray.Length + bank_B.Length);
            cmdlen.CopyTo(buffer, 1 + antid.Length + flitertype.Length + lenfliterData.Length +
                fliterdataArray.Length + bank_B.Length + startAdd_B.Length);
            dataByte.CopyTo(buffer, 1 + antid.Length + flitertype.Length +
                lenfliterData.Length + fliterdataArray.Length + bank_B.Length +
                startAdd_B.Length + cmdlen.Length);
            // The password goes last here, after the data, unlike the read and write commands
            // where it comes first.
            accpwd.CopyTo(buffer, 1 + antid.Length + flitertype.Length + lenfliterData.Length +
                fliterdataArray.Length + bank_B.Length + startAdd_B.Length +
                cmdlen.Length + dataByte.Length);


            byte[] Buffer = this.cmd.PackSelector(state, buffer, 0x59);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        public string SendToken1ToUHF(AsyncSocketState state, byte status, byte[] tonke1)
        {
            // Command 0x59 with subcommand 0x01, the status, then the first eight bytes of tonke1.
            byte[] data = new byte[] { 0x01, status, tonke1[0], tonke1[1], tonke1[2], tonke1[3], tonke1[4], tonke1[5], tonke1[6], tonke1[7] };
            byte[] Buffer = this.cmd.PackSelector(state, data, 0x59);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        public string SendTonke2CheckResult(AsyncSocketState state, byte status)
        {
            // Command 0x59 with subcommand 0x02 and the status.
            byte[] data = new byte[] { 0x02, status };
            byte[] Buffer = this.cmd.PackSelector(state, data, 0x59);
            if (!Send(state, Buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        internal void HeartBeatEnable(AsyncSocketState clientstate)
        {
            // Forwards to the table, which tracks heartbeats per connection.
            devinfo.HeartBeatEnable(clientstate);
        }

        #region 公用int转换
        public byte[] intToBytes_TimingTime(long value)
        {
            // Four bytes, low byte first. For example, 1000 gives E8 03 00 00. Bits above 32 are
            // dropped.
            byte[] src = new byte[4];
            src[3] = (byte)((value >> 24) & 0xFF);
            src[2] = (byte)((value >> 16) & 0xFF);
            src[1] = (byte)((value >> 8) & 0xFF);
            src[0] = (byte)(value & 0xFF);
            return src;
        }
        public byte[] intToBytes(int value)
        {
            // Two bytes, high byte first, keeping only the low 16 bits. For example, 70000
            // (0x11170) gives 0x11, 0x70.
            byte[] src = new byte[2];
            src[0] = (byte)((value >> 8) & 0xFF);
            src[1] = (byte)(value & 0xFF);
            return src;
        }
        #endregion

        public string Get4GSiMInfo(AsyncSocketState state)
        {
            // Subcommand 0x30 of 0x51 with a zero.
            byte cmd = 0x51;
            byte cmd1 = 0x30;
            byte data1 = 0x00;
            byte[] data = new byte[] { cmd1, data1 };
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        #region 道闸命令
        /// <summary>
        /// 道闸控制命令
        /// </summary>
        /// <param name="DoorNum">道闸通道</param>
        public void OpenDoor(AsyncSocketState state,byte DoorNum)
        {
            // Command 0x3E with the channel and three fixed bytes. The send result is ignored, and
            // nothing is returned.
            byte cmd = 0x3E;
            byte[] data = new byte[] { DoorNum,0x00,0x01,0xf4};
            byte[] buffer = this.cmd.PackSelector(state, data, cmd);
            Send(state, buffer);
        }
        /// <summary>
        /// 添加黑白名单
        /// </summary>
        /// <param name="State">阅读器</param>
        /// <param name="UserID">添加到的ID</param>
        /// <param name="standby_one">保留字段</param>
        /// <param name="standby_two">保留字段</param>
        /// <param name="standby_three">保留字段</param>
        /// <returns></returns>
        public string AddUser(AsyncSocketState state, byte UserID, string standby_one,
            string standby_two, string standby_three)
        {
            // temp is all zeros and supplies the zero fields at indexes 2-5, 7-10 and 31-40.
            byte[] temp = new byte[10];
            byte cmd = 0x55;
            // A 45-byte module frame. It is later wrapped with the two-byte prefix 0x01, 0x00 and
            // sent under command 0x55.
            byte[] FrameContent = new byte[45];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_ADD_USER;
            Array.Copy(temp, 0, FrameContent, 2, 4);//年月日时分秒
            FrameContent[6] = 0x20;
            Array.Copy(temp, 0, FrameContent, 7, 4);//所属入席
            FrameContent[11] = 0x81;
            FrameContent[12] = 10;
            // UserID is promoted to a wider integer. On a little-endian machine, index 0 holds the
            // ID and index 1 holds 0.
            FrameContent[13] = BitConverter.GetBytes(UserID)[0];
            FrameContent[14] = BitConverter.GetBytes(UserID)[1];
            FrameContent[15] = 1;
            FrameContent[16] = 0;
            FrameContent[17] = 0;
            FrameContent[18] = 0;
            FrameContent[19] = 0;
            FrameContent[20] = 0;
            FrameContent[21] = 0;
            FrameContent[22] = 0;
            byte[] temp_Username = new byte[8];//用户名
            temp_Username[0] = 0x68;
            temp_Username[1] = 0x61;
            temp_Username[2] = 0x6F;
            // The ID is written as decimal text after three fixed bytes. A byte has at most three
            // digits, so it always fits the 8-byte slot; for example, 7 puts 0x37 at index 3.
            byte[] temp1 = Encoding.UTF8.GetBytes(UserID.ToString());
            Array.Copy(temp1, 0, temp_Username, 3, temp1.Length);
            Array.Copy(temp_Username, 0, FrameContent, 23, 8);
            Array.Copy(temp, 0, FrameContent, 31, 10);
            FrameContent[41] = 0;
            // The checksum adds bytes 13 to 40 and wraps at 256. The header bytes before 13 are
            // not included.
            for (int i = 13; i < 41; i++)//从13位开始有效
            {
                FrameContent[41] += FrameContent[i];//累加校验
            }
            FrameContent[42] = 0x01;
            FrameContent[43] = 0x00;
            FrameContent[44] = 0x00;//数据输出到0 RS485输出
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 检查黑白名单中的数据
        /// </summary>
        /// <param name="State">阅读器通道</param>
        /// <param name="UserID">要检查的ID</param>
        /// <returns></returns>
        public string CheckUser(AsyncSocketState state, byte UserID)
        {
            // Byte 5 is set to 0xFF before GetCheckSum runs, but GetCheckSum skips the last two
            // bytes, so only bytes 0-4 affect the result stored there.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[7];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_VERIFY_SCAN;
            FrameContent[2] = UserID;
            FrameContent[3] = 0x00;
            FrameContent[4] = 0x61;
            FrameContent[5] = 0xFF;
            FrameContent[6] = FinTypes.FinEnd;
            FrameContent[5] = GetCheckSum(FrameContent);
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 记录瞬态指纹
        /// </summary>
        /// <param name="state">阅读器通道</param>
        /// <param name="UserID">瞬态ID</param>
        /// <param name="FinID">指纹ID</param>
        /// <param name="standby_one">备用字段</param>
        /// <param name="standby_two">备用字段</param>
        /// <param name="standby_three">备用字段</param>
        /// <returns></returns>
        public string RecordFin(AsyncSocketState state, byte UserID, byte FinID, string standby_one,
            string standby_two, string standby_three)
        {
            // A 13-byte frame with the prefix 0x01 and LocationChannel, which is 0 here.
            byte cmd = 0x55;
            byte LocationChannel = 0x00;

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_ENROLL_SCAN;
            FrameContent[2] = BitConverter.GetBytes(UserID)[0];
            FrameContent[3] = BitConverter.GetBytes(UserID)[1];
            FrameContent[4] = BitConverter.GetBytes(FinID)[0];
            FrameContent[5] = BitConverter.GetBytes(FinID)[1];
            FrameContent[6] = 0x00;
            FrameContent[7] = 0x00;
            FrameContent[8] = 0x00;
            FrameContent[9] = 0x00;
            FrameContent[10] = 0x71;
            FrameContent[11] = 0xff;
            FrameContent[12] = FinTypes.FinEnd;
            // Computed after FinEnd is placed, which makes no difference, because GetCheckSum sums
            // only bytes 0-10.
            FrameContent[11] = GetCheckSum(FrameContent);
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = LocationChannel;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取指纹库版本信息
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadFVersion(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Bytes 2-9 are zero, and the query code sits at 10. The checksum at 11 covers bytes
            // 0-10.
            byte cmd = 0x55;

            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.FVersion;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            // Recorded before sending, so the field changes even when the send then fails.
            LastCmdByte = FinTypes.FVersion;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 取消指纹采集状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string CloseFin(AsyncSocketState state)
        {
            // The same 13-byte frame shape with MD_DISCONNECT and zero data. ResetDev sends this
            // as its second frame.
            byte cmd = 0x55;

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_DISCONNECT;
            for (int i = 2; i < 11; i++)
            {
                FrameContent[i] = 0x00;
            }
            FrameContent[FrameContent.Length - 2] = GetCheckSum(FrameContent);
            FrameContent[FrameContent.Length - 1] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取/删除指定用户
        /// </summary>
        /// <param name="state"></param>
        /// <param name="UserID"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadUser(AsyncSocketState state, byte UserID, string standby_one,
            string standby_two, string standby_three)
        {
            // The ID goes in bytes 2-3 using the machine's byte order. All other data bytes stay
            // zero.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_READ_USER;
            FrameContent[2] = BitConverter.GetBytes(UserID)[0];
            FrameContent[3] = BitConverter.GetBytes(UserID)[1];
            FrameContent[FrameContent.Length - 2] = GetCheckSum(FrameContent);
            FrameContent[FrameContent.Length - 1] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 删除指定用户
        /// </summary>
        /// <param name="state"></param>
        /// <param name="UserID"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string DeleteUser(AsyncSocketState state, byte UserID, string standby_one,
            string standby_two, string standby_three)
        {
            // Same layout as ReadUser, with MD_DELETE_USER.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_DELETE_USER;
            FrameContent[2] = BitConverter.GetBytes(UserID)[0];
            FrameContent[3] = BitConverter.GetBytes(UserID)[1];
            FrameContent[FrameContent.Length - 2] = GetCheckSum(FrameContent);
            FrameContent[FrameContent.Length - 1] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 清除所有用户
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string DeleteAllUser(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // All data bytes are zero. Only the command byte and the checksum differ from
            // CloseFin.
            byte cmd = 0x55;

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_DEL_ALL_USER;
            FrameContent[2] = 0x00;
            for (int i = 3; i < 11; i++)
            {
                FrameContent[i] = 0x00;
            }
            FrameContent[FrameContent.Length - 2] = GetCheckSum(FrameContent);
            FrameContent[FrameContent.Length - 1] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 删除瞬态指纹
        /// </summary>
        /// <param name="state"></param>
        /// <param name="UserID"></param>
        /// <param name="FinID"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string DeleteTemp(AsyncSocketState state,
            byte UserID, byte FinID,
            string standby_one, string standby_two, string standby_three)
        {
            // Same layout as RecordFin, with MD_DEL_TMP and a different fixed byte at index 10.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_DEL_TMP;
            FrameContent[2] = BitConverter.GetBytes(UserID)[0];
            FrameContent[3] = BitConverter.GetBytes(UserID)[1];
            FrameContent[4] = BitConverter.GetBytes(FinID)[0];
            FrameContent[5] = BitConverter.GetBytes(FinID)[1];
            FrameContent[6] = 0x00;
            FrameContent[7] = 0x00;
            FrameContent[8] = 0x00;
            FrameContent[9] = 0x00;
            FrameContent[10] = 0x77;
            FrameContent[11] = 0xFF;
            FrameContent[12] = FinTypes.FinEnd;
            FrameContent[11] = GetCheckSum(FrameContent);
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 删除所有的瞬态指纹
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string DeleteAllTemp(AsyncSocketState state,
            string standby_one, string standby_two, string standby_three)
        {
            // Index 11 takes a fixed byte instead of a GetCheckSum result.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_DEL_ALL_TMP;
            FrameContent[11] = 0x97;
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 重启采集模块
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string ResetDev(AsyncSocketState state)
        {
            // Sends the MD_RESET frame first, and the MD_DISCONNECT frame only if that send
            // succeeded. Either failure returns SEND_FAILE.
            byte cmd = 0x55;

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_RESET;
            FrameContent[11] = 0x40;
            FrameContent[12] = FinTypes.FinEnd;

            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            else
            {
                // Like the first frame, this uses a fixed byte at index 11 instead of GetCheckSum.
                FrameContent = new byte[13];
                FrameContent[0] = FinTypes.FinHead;
                FrameContent[1] = FinTypes.MD_DISCONNECT;
                FrameContent[11] = 0x3C;
                FrameContent[12] = FinTypes.FinEnd;

                datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
                datainformat0[0] = 0x01;
                datainformat0[1] = 0x00;
                Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
                buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                if (!Send(state, buffer))
                {
                    return ErrorNum.SEND_FAILE;
                }
                else
                {
                    return ErrorNum.SEND_OK;
                }
            }
        }

        /// <summary>
        /// 获取OSDP时间参数
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string GetFinTime(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Zero data with MD_GET_TIME. The checksum covers bytes 0-10.
            byte cmd = 0x55;

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_GET_TIME;
            FrameContent[2] = 0x00;
            for (int i = 3; i < 11; i++)
            {
                FrameContent[i] = 0x00;
            }
            FrameContent[FrameContent.Length - 2] = GetCheckSum(FrameContent);
            FrameContent[FrameContent.Length - 1] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 配置OSDP时间参数
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string SetFinTime(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // The first three date fields go in bytes 2-4, and the time of day in bytes 13-15.
            int[] time = GetNowTime();
            byte cmd = 0x55;
            byte[] FrameContent = new byte[21];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SET_TIME;
            FrameContent[2] = (byte)time[0];
            FrameContent[3] = (byte)time[1];
            FrameContent[4] = (byte)time[2];
            FrameContent[5] = 0X00;
            FrameContent[6] = 0x08;
            FrameContent[7] = 0X00;
            FrameContent[8] = 0X00;
            FrameContent[9] = 0X00;
            FrameContent[10] = 0X00;
            FrameContent[11] = 0x00;
            // The first checksum adds bytes 0-10, wrapping at 256.
            for (int i = 0; i < 11; i++)
            {
                FrameContent[11] += FrameContent[i];
            }
            FrameContent[12] = FinTypes.FinEnd;
            FrameContent[13] = (byte)time[3];
            FrameContent[14] = (byte)time[4];
            FrameContent[15] = (byte)time[5];
            FrameContent[16] = 0X00;
            FrameContent[17] = 0X00;
            // The second checksum adds bytes 0-16, which includes the first checksum and FinEnd.
            for (int i = 0; i < 17; i++)
            {
                FrameContent[17] += FrameContent[i];
            }
            FrameContent[18] = 0X00;
            FrameContent[19] = 0X00;
            FrameContent[20] = 0X00;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 读取模块的出厂序列号
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadSerialNumber(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Same frame as ReadFVersion, with FinTypes.SerialNumber as the query code.
            byte cmd = 0x55;

            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.SerialNumber;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            LastCmdByte = FinTypes.SerialNumber;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取模块的ID
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadModuleID(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Same frame with FinTypes.ModuleID.
            byte cmd = 0x55;

            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.ModuleID;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            LastCmdByte = FinTypes.ModuleID;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取瞬态指纹的数量
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadFinNumber(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Same frame with FinTypes.FinNumber.
            byte cmd = 0x55;
            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.FinNumber;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            LastCmdByte = FinTypes.FinNumber;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取白名单用户数量
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadUserNumber(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Same frame with FinTypes.UserNumber.
            byte cmd = 0x55;

            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.UserNumber;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            LastCmdByte = FinTypes.UserNumber;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 读取模块的出厂日期
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadCreateDay(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Same frame with FinTypes.CreateDay.
            byte cmd = 0x55;

            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.CreateDay;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            LastCmdByte = FinTypes.CreateDay;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取模块的工作模式
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadModuleWorkMode(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Same frame with FinTypes.WorkMode.
            byte cmd = 0x55;

            byte[] temp = new byte[10];
            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_SYS_RP;
            Array.Copy(temp, 0, FrameContent, 2, 8);
            FrameContent[10] = FinTypes.WorkMode;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            LastCmdByte = FinTypes.WorkMode;
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <returns></returns>
        public int[] GetNowTime()
        {
            // The year is the four-digit year minus 2000, and each field is read from DateTime.Now
            // separately. The six values come back in year-to-second order.
            string year = DateTime.Now.ToString("yyyy");
            int Year = int.Parse(year) - 2000;
            string month = DateTime.Now.ToString("MM");
            int Month = int.Parse(month);
            string day = DateTime.Now.ToString("dd");
            int Day = int.Parse(day);
            string h = DateTime.Now.ToString("HH");
            int Hour = int.Parse(h);
            string m = DateTime.Now.ToString("mm");
            int Minute = int.Parse(m);
            string s = DateTime.Now.ToString("ss");
            int Seconds = int.Parse(s);
            int[] time = { Year, Month, Day, Hour, Minute, Seconds };
            return time;
        }
        #endregion

        #region 批量上下载参数配置和指令

        /// <summary>
        /// 批量下载数据
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string DownLoad_User(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // Sends two MD_RU_FILE_X frames 50 ms apart. The second has byte 2 set to 1, byte 10
            // fixed and the prefix 0x01, 0x01. Send results are ignored.
            byte cmd = 0x55;

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_RU_FILE_X;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            Send(state, buffer);
            Thread.Sleep(50);
            FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_RU_FILE_X;
            FrameContent[2] = 0x01;
            FrameContent[10] = 0x83;
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x01;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            Send(state, buffer);
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 批量上传数据
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string UpLoad_User(AsyncSocketState state, string[] data, string standby_one,
            string standby_two, string standby_three)
        {
            // Concatenates the decoded hex entries first. The announce frame carries that total
            // length in four bytes, in the machine's byte order.
            byte cmd = 0x55;
            byte[] userdata = GetUserData(data);

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_WU_FILE_X;
            FrameContent[2] = BitConverter.GetBytes(userdata.Length)[0];
            FrameContent[3] = BitConverter.GetBytes(userdata.Length)[1];
            FrameContent[4] = BitConverter.GetBytes(userdata.Length)[2];
            FrameContent[5] = BitConverter.GetBytes(userdata.Length)[3];
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            //CHECK
            byte[] Data_CHECK = new byte[13 + userdata.Length + 4];
            byte[] FrameContent_Check = new byte[13];
            FrameContent_Check[0] = FinTypes.FinHead;
            FrameContent_Check[1] = FinTypes.MD_WU_FILE_X;
            FrameContent_Check[4] = 0x01;
            // The header records the data length plus 4, counting the trailing sum.
            FrameContent_Check[6] = BitConverter.GetBytes((userdata.Length + 4))[0];
            FrameContent_Check[7] = BitConverter.GetBytes((userdata.Length + 4))[1];
            FrameContent_Check[8] = BitConverter.GetBytes((userdata.Length + 4))[2];
            FrameContent_Check[9] = BitConverter.GetBytes((userdata.Length + 4))[3];
            FrameContent_Check[11] = GetCheckSum(FrameContent_Check);
            FrameContent_Check[12] = FinTypes.FinEnd;
            byte[] check_bytes = new byte[4];
            check_bytes[0] = GetCheck(userdata)[0];
            check_bytes[1] = GetCheck(userdata)[1];
            check_bytes[2] = GetCheck(userdata)[2];
            check_bytes[3] = GetCheck(userdata)[3];
            Array.Copy(FrameContent_Check, 0, Data_CHECK, 0, FrameContent_Check.Length);
            Array.Copy(userdata, 0, Data_CHECK, FrameContent_Check.Length, userdata.Length);
            Array.Copy(check_bytes, 0, Data_CHECK, FrameContent_Check.Length + userdata.Length, check_bytes.Length);
            //CHECK
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            Send(state, buffer);
            Thread.Sleep(50);
            // The body goes in chunks of 200 bytes, plus one more for any remainder. For example,
            // 517 bytes are sent as 200, 200 and 117.
            int len = Data_CHECK.Length / 200;
            if ((Data_CHECK.Length - len * 200) != 0)
            {
                int a = Data_CHECK.Length - len * 200;
                len += 1;
            }
            for (int i = 0; i < len; i++)
            {
                if (i + 1 != len)
                {
                    datainformat0 = new byte[202];//源数据标识
                    datainformat0[0] = 0x01;
                    // The second prefix byte numbers the chunks from 1. A byte wraps after 255
                    // chunks.
                    datainformat0[1] = (byte)(1 + i);
                    Array.Copy(Data_CHECK, i * 200, datainformat0, 2, 200);
                    buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                    Send(state, buffer);
                    Thread.Sleep(5);
                }
                else
                {
                    int l = Data_CHECK.Length - i * 200;
                    datainformat0 = new byte[l + 2];//源数据标识
                    datainformat0[0] = 0x01;
                    datainformat0[1] = (byte)(1 + i);
                    Array.Copy(Data_CHECK, i * 200, datainformat0, 2, l);
                    buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                    Send(state, buffer);
                }
            }
            return ErrorNum.SEND_OK;
        }



        /// <summary>
        /// 批量下载模板
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string DownLoad_Template(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // A fixed 13-byte frame whose byte 11 is then replaced by GetCheckSum. Only one frame
            // is sent, and the method returns SEND_OK regardless.
            byte cmd = 0x55;

            byte[] FrameContent = new byte[] { 0X70, 0XAB, 0X00, 0X0C, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0X00, 0X0A };
            FrameContent[11] = GetCheckSum(FrameContent);
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            Send(state, buffer);
            Thread.Sleep(50);

            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 批量上传数据
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public string UpLoad_Template(AsyncSocketState state, string[] data, string standby_one,
            string standby_two, string standby_three)
        {
            // Starts a new upload by discarding any pieces left from an earlier call.
            list_UploadTempData.Clear();
            UploadTempDataSendIndex = 0;
            byte cmd = 0x55;
            byte[] userdata = GetUserData(data);

            byte[] FrameContent = new byte[13];
            FrameContent[0] = FinTypes.FinHead;
            FrameContent[1] = FinTypes.MD_WT_FILE_X;
            FrameContent[2] = BitConverter.GetBytes(userdata.Length)[0];
            FrameContent[3] = BitConverter.GetBytes(userdata.Length)[1];
            FrameContent[4] = BitConverter.GetBytes(userdata.Length)[2];
            FrameContent[5] = BitConverter.GetBytes(userdata.Length)[3];
            FrameContent[11] = GetCheckSum(FrameContent);
            FrameContent[12] = FinTypes.FinEnd;
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x01;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            Send(state, buffer);
            Thread.Sleep(50);
            // A single entry is treated as one 1674-byte template and sent at once. userdata must
            // hold at least 1670 bytes, or Array.Copy throws.
            if (data.Length == 1)
            {
                byte[] tempdata = new byte[1674 + 13];
                tempdata[0] = FinTypes.FinHead;
                tempdata[1] = FinTypes.MD_WT_FILE_X;
                tempdata[2] = 1;
                tempdata[3] = 0;
                tempdata[4] = 0;
                tempdata[5] = 0;
                // 1674 is written in two bytes, low first: 0x8A, 0x06.
                tempdata[6] = BitConverter.GetBytes(1674)[0];
                tempdata[7] = BitConverter.GetBytes(1674)[1];
                tempdata[11] = 0;
                for (int i = 0; i < 11; i++)
                {
                    tempdata[11] += tempdata[i];
                }
                tempdata[12] = FinTypes.FinEnd;
                Array.Copy(userdata, 0, tempdata, 13, 1674 - 4);
                byte[] data_check = new byte[1674 - 4];
                Array.Copy(userdata, 0, data_check, 0, 1674 - 4);
                tempdata[tempdata.Length - 4] = GetCheck(data_check)[0];
                tempdata[tempdata.Length - 3] = GetCheck(data_check)[1];
                tempdata[tempdata.Length - 2] = GetCheck(data_check)[2];
                tempdata[tempdata.Length - 1] = GetCheck(data_check)[3];
                // The 1687-byte frame is sent as eight 200-byte chunks and one of 87, each
                // followed by 200 ms.
                int len_Template = tempdata.Length / 200;
                if ((tempdata.Length - len_Template * 200) != 0)
                {
                    int a = tempdata.Length - len_Template * 200;
                    len_Template += 1;
                }
                for (int i = 0; i < len_Template; i++)
                {
                    if (i + 1 != len_Template)
                    {
                        datainformat0 = new byte[202];//源数据标识
                        datainformat0[0] = 0x01;
                        datainformat0[1] = 0x00;
                        Array.Copy(tempdata, i * 200, datainformat0, 2, 200);
                        buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                        Send(state, buffer);
                        Thread.Sleep(200);
                    }
                    else
                    {
                        int l = tempdata.Length - i * 200;
                        datainformat0 = new byte[l + 2];//源数据标识
                        datainformat0[0] = 0x01;
                        datainformat0[1] = 0x00;
                        Array.Copy(tempdata, i * 200, datainformat0, 2, l);
                        buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                        Send(state, buffer);
                        Thread.Sleep(200);
                    }
                }
            }
            else
            {
                int ll = 0;
                // Several entries are cut into 3340-byte pieces. For example, 7000 bytes give
                // pieces of 3340, 3340 and 320.
                int n = userdata.Length / 3340;//先分包SDK中包长度
                if ((userdata.Length - n * 3340) != 0)
                {
                    ll = userdata.Length - n * 3340;
                    n += 1;
                }
                for (int i = 0; i < n; i++)
                {
                    if (i + 1 != n)
                    {
                        byte[] tempdata = new byte[3340 + 13 + 4];
                        tempdata[0] = FinTypes.FinHead;
                        tempdata[1] = FinTypes.MD_WT_FILE_X;
                        // Each piece header carries the piece count and this piece's index, two
                        // bytes each, low first, and its length plus 4 for the sum.
                        tempdata[2] = BitConverter.GetBytes(n)[0];
                        tempdata[3] = BitConverter.GetBytes(n)[1];
                        tempdata[4] = BitConverter.GetBytes(i)[0];
                        tempdata[5] = BitConverter.GetBytes(i)[1];
                        tempdata[6] = BitConverter.GetBytes((3340 + 4))[0];
                        tempdata[7] = BitConverter.GetBytes((3340 + 4))[1];
                        tempdata[11] = 0;
                        for (int l = 0; l < 11; l++)
                        {
                            tempdata[11] += tempdata[l];
                        }
                        tempdata[12] = FinTypes.FinEnd;
                        Array.Copy(userdata, i * 3340, tempdata, 13, 3340);
                        byte[] data_check = new byte[3340];
                        Array.Copy(userdata, i * 3340, data_check, 0, 3340);
                        tempdata[tempdata.Length - 4] = GetCheck(data_check)[0];
                        tempdata[tempdata.Length - 3] = GetCheck(data_check)[1];
                        tempdata[tempdata.Length - 2] = GetCheck(data_check)[2];
                        tempdata[tempdata.Length - 1] = GetCheck(data_check)[3];
                        list_UploadTempData.Add(tempdata);
                    }
                    else
                    {
                        // When the data is an exact multiple, ll stays 0, so the last piece takes
                        // the full 3340 bytes.
                        if (ll == 0) ll = 3340;
                        byte[] tempdata = new byte[ll + 13 + 4];
                        tempdata[0] = FinTypes.FinHead;
                        tempdata[1] = FinTypes.MD_WT_FILE_X;
                        tempdata[2] = BitConverter.GetBytes(n)[0];
                        tempdata[3] = BitConverter.GetBytes(n)[1];
                        tempdata[4] = BitConverter.GetBytes(i)[0];
                        tempdata[5] = BitConverter.GetBytes(i)[1];
                        tempdata[6] = BitConverter.GetBytes((ll + 4))[0];
                        tempdata[7] = BitConverter.GetBytes((ll + 4))[1];
                        tempdata[11] = 0;
                        for (int l = 0; l < 11; l++)
                        {
                            tempdata[11] += tempdata[l];
                        }
                        tempdata[12] = FinTypes.FinEnd;
                        Array.Copy(userdata, i * 3340, tempdata, 13, ll);
                        byte[] data_check = new byte[ll];
                        Array.Copy(userdata, i * 3340, data_check, 0, ll);
                        tempdata[tempdata.Length - 4] = GetCheck(data_check)[0];
                        tempdata[tempdata.Length - 3] = GetCheck(data_check)[1];
                        tempdata[tempdata.Length - 2] = GetCheck(data_check)[2];
                        tempdata[tempdata.Length - 1] = GetCheck(data_check)[3];
                        list_UploadTempData.Add(tempdata);
                    }
                }
                // Only the first piece is sent here. A 3357-byte piece goes out as sixteen
                // 200-byte chunks and one of 157, all with prefix 0x01, 0x00.
                byte[] temp_D = list_UploadTempData[UploadTempDataSendIndex];
                int len_Template = temp_D.Length / 200;
                if ((temp_D.Length - len_Template * 200) != 0)
                {
                    len_Template += 1;
                }
                for (int i = 0; i < len_Template; i++)
                {
                    if (i + 1 != len_Template)
                    {
                        datainformat0 = new byte[202];//源数据标识
                        datainformat0[0] = 0x01;
                        datainformat0[1] = 0x00;
                        Array.Copy(temp_D, i * 200, datainformat0, 2, 200);
                        buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                        Send(state, buffer);
                        Thread.Sleep(200);
                    }
                    else
                    {
                        int l = temp_D.Length - i * 200;
                        datainformat0 = new byte[l + 2];//源数据标识
                        datainformat0[0] = 0x01;
                        datainformat0[1] = 0x00;
                        Array.Copy(temp_D, i * 200, datainformat0, 2, l);
                        buffer = this.cmd.PackSelector(state, datainformat0, cmd);
                        Send(state, buffer);
                        Thread.Sleep(200);
                    }
                }
                // Points at the second piece. Later pieces stay in list_UploadTempData and are not
                // sent by this method.
                UploadTempDataSendIndex++;
            }
            int q = 0;
            while (q < list_UploadTempData.Count)
            {
                q++;
            }
            return ErrorNum.SEND_OK;
        }

        /// <summary>
        /// 处理用户信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] GetUserData(string[] data)
        {
            // Decodes each entry with strToToHexByte and joins the results in order. An empty
            // array gives an empty result.
            list_user.Clear();
            list_len = 0;
            int i = 0;
            for (int k = 0; k < data.Length; k++)
            {
                list_user.Add(strToToHexByte(data[k]));
                list_len += list_user[k].Length;
            }

            byte[] buffer = new byte[list_len];
            for (int j = 0; j < list_user.Count; j++)
            {
                Array.Copy(list_user[j], 0, buffer, i, list_user[j].Length);
                i += list_user[j].Length;
            }
            list_user.Clear();
            return buffer;
        }
        /// <summary>
        /// 获取校验和
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] GetCheck(byte[] data)
        {
            // Adds every byte into an int and returns its four bytes in the machine's byte order.
            // For example, { 0xFF, 0x02 } gives 257, or 01 01 00 00 on a little-endian machine.
            int sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
            }
            byte[] bytes = BitConverter.GetBytes(sum);
            return bytes;
        }

        /// <summary>
        /// 获取数据校验和(包括cmd)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte GetCheckSum(byte[] data)
        {
            // Adds every byte except the last two, where the checksum and the end marker go. It
            // wraps at 256, so the frame's own checksum slot never counts.
            byte sum = 0;
            for (int i = 0; i < data.Length - 2; i++)
            {
                sum += data[i];
            }
            int value = sum & 0xFF;//保留低位字节

            sum = (byte)value;
            return sum;
        }
        #endregion



        /// <summary>
        /// 读取卡类型、卡号
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadNFCTags(AsyncSocketState state, string standby_one,
            string standby_two, string standby_three)
        {
            // A fixed seven-byte NFC frame. The prefix 0x04, 0x00 replaces the 0x01, 0x00 used by
            // the fingerprint frames.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[7] { NFCTypes.NFCHead, 0x00, 0x02, NFCTypes.ReadTags, 0x10, 0x26, 0x46 };
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x04;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 密钥验证
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string Authenticate(AsyncSocketState state, byte key_type, byte addr, byte[] UID, byte[] key,
            string standby_one, string standby_two, string standby_three)
        {
            // The length byte counts the key type and address plus the UID and key. For example, a
            // 4-byte UID and a 6-byte key give 12 and a 17-byte frame.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[7 + UID.Length + key.Length];
            FrameContent[0] = NFCTypes.NFCHead;
            FrameContent[1] = 0x00;
            FrameContent[2] = (byte)(2 + UID.Length + key.Length);
            FrameContent[3] = NFCTypes.Authenticate;
            FrameContent[4] = key_type;
            FrameContent[5] = addr;
            Array.Copy(UID, 0, FrameContent, 6, UID.Length);
            Array.Copy(key, 0, FrameContent, 6 + UID.Length, key.Length);
            // The last byte becomes the XOR of all bytes before it.
            FrameContent[FrameContent.Length-1] = (byte)GetXOR(FrameContent);
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x04;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 读取指定区域数据
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string ReadBlock(AsyncSocketState state, byte addr, 
            string standby_one, string standby_two, string standby_three)
        {
            // 0xFF only holds the place of the XOR byte. GetXOR skips the last byte, so the
            // placeholder does not affect the result.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[] { NFCTypes.NFCHead, 0x00, 0x01, NFCTypes.ReadBlock,addr, 0xFF };
            FrameContent[FrameContent.Length-1] = (byte)GetXOR(FrameContent); 
            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x04;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 写入指定区域数据
        /// </summary>
        /// <param name="state"></param>
        /// <param name="standby_one"></param>
        /// <param name="standby_two"></param>
        /// <param name="standby_three"></param>
        /// <returns></returns>
        public string WriteBlock(AsyncSocketState state,byte addr, byte[] BlockData, 
            string standby_one, string standby_two, string standby_three)
        {
            // The length byte is the block size plus one for the address. A 16-byte block gives 17
            // and a 22-byte frame.
            byte cmd = 0x55;
            byte[] FrameContent = new byte[BlockData.Length + 6];
            FrameContent[0] = NFCTypes.NFCHead;
            FrameContent[1] = 0x00;
            FrameContent[2] = (byte)(BlockData.Length + 1);
            FrameContent[3] = NFCTypes.WriteBlock;
            FrameContent[4] = addr;
            Array.Copy(BlockData, 0, FrameContent, 5, BlockData.Length);
            FrameContent[FrameContent.Length - 1] = (byte)GetXOR(FrameContent); 

            byte[] datainformat0 = new byte[FrameContent.Length + 2];//源数据标识
            datainformat0[0] = 0x04;
            datainformat0[1] = 0x00;
            Array.Copy(FrameContent, 0, datainformat0, 2, FrameContent.Length);
            byte[] buffer = this.cmd.PackSelector(state, datainformat0, cmd);
            if (!Send(state, buffer))
            {
                return ErrorNum.SEND_FAILE;
            }
            return ErrorNum.SEND_OK;
        }
        /// <summary>
        /// 数组异或
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int GetXOR(byte[] data)
        {
            // XORs every byte except the last, which is the slot the result goes into. For
            // example, { 0x01, 0x02, 0x04, 0xFF } gives 0x07.
            int value = 0;
            for (int i = 0; i < data.Length - 1; i++)
            {
                value ^= data[i];
            }
            
            return value;
        }

    }
}

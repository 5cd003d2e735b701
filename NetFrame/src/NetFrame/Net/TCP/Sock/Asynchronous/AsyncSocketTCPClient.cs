/*
 * Keeps one outbound TCP connection to a device. ConnectToServer dials an IPv4 literal, registers
 * an AsyncSocketState in the device table and starts a background thread running RecMsg. RecMsg
 * hands each received chunk, trimmed to its length, to Command.CommandParsing along with that
 * state. IsRecvStr is the shared switch: it blocks a second connect, keeps the receive loop alive,
 * and clearing it is the first step of both disconnect paths. A send or receive exception, or the
 * tenth empty read, ends in DisConnectToServer, which marks the state "NG" and tells Command the
 * link closed.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using UHFReader.TcpClientHelperV2;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// Event arguments carrying a message, a connection state, or both; every constructor leaves
    /// IsHandled false.
    /// </summary>
    class AsyncSocketEventArgs : System.EventArgs
    {
        public string _msg;
        public AsyncSocketState _state;
        public bool IsHandled { get; set; }
        public AsyncSocketEventArgs(string msg)
        {
            _msg = msg;
            this.IsHandled = false;
        }
        public AsyncSocketEventArgs(AsyncSocketState state)
        {
            _state = state;
            this.IsHandled = false;
        }
        public AsyncSocketEventArgs(string msg, AsyncSocketState state)
        {
            _msg = msg;
            _state = state;
            this.IsHandled = false;
        }     
    }

    class AsyncSocketTCPClient  //OK  11.24 v1.0
    {
        private Socket socketWatch = null;
        private Thread threadWatch = null;
        public bool IsRecvStr = false;

        AsyncSocketState state;
        DeviceInformationTable _devinfo;
        Command _cmd;
        string _ServerIP = "";
        /// <summary>
        /// This port is only a default; ConnectToServer overwrites the stored address and port, and
        /// DisConnectToServer_Connect redials with whatever was stored last.
        /// </summary>
        int _ServerPort = 5000;
        public AsyncSocketTCPClient(DeviceInformationTable devinfo, Command cmd)
        {
            this._devinfo = devinfo;
            this._cmd = cmd;
        }

        public bool ConnectToServer(string ServerIp, int ServerPort)     //public 展出API
        {
            bool TrueOrFalse = false;
            _ServerIP = ServerIp;
            _ServerPort = ServerPort;
            try
            {
                // While the flag is already true, the call does nothing and returns false. The
                // flag is raised before dialing, and the catch lowers it again if Parse or Connect
                // throws.
                if (IsRecvStr == false)
                {
                    IsRecvStr = true;
                    socketWatch = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Parse takes only an address literal, not a host name; a malformed string
                    // throws into the catch, so the method returns false.
                    IPAddress ip = IPAddress.Parse(ServerIp);
                    IPEndPoint point = new IPEndPoint(ip, ServerPort);
                    socketWatch.Connect(point);

                    state = new AsyncSocketState(socketWatch);                    
                    _devinfo.AddDevice(state); //process account
                    state.ip_addr = ServerIp;
                    state.port = ServerPort.ToString();
                    state.types = connect.net;
                    state.state = "OK";
                    state.dev_mode = DevTypes.Machine; //0328 修改
                    state.TCP_Type = "client";
                    // The receive thread starts once state is set, so a reader that speaks at once
                    // is parsed with it.
                    threadWatch = new Thread(RecMsg);
                    threadWatch.IsBackground = true;
                    threadWatch.SetApartmentState(ApartmentState.STA);
                    threadWatch.Start();
                    TrueOrFalse = true;
                    Thread.Sleep(10);//防止上层连续操作崩溃
                }
            }
            catch
            {
                IsRecvStr = false;
                if (socketWatch != null)
                    socketWatch.Close();
            }
            return TrueOrFalse;
        }

        /// <summary>
        /// Reconnects: it drops the current socket, waits for the receive thread to finish, then
        /// dials the stored endpoint again. It returns true even when the redial fails, because
        /// ConnectToServer's result is not checked.
        /// </summary>
        public bool DisConnectToServer_Connect()     //public 展出API
        {
            bool DisConnect = false;
            try
            {
                if (IsRecvStr == true)
                {
                    // Cleared first, as in DisConnectToServer, so the receive loop stops and
                    // ConnectToServer below dials again.
                    IsRecvStr = false;
                    // Closing the socket makes the Receive blocked in RecMsg throw. Its catch
                    // calls DisConnectToServer, which finds IsRecvStr already false and returns
                    // without marking the state or notifying Command.
                    Thread.Sleep(200);
                    if (socketWatch != null)
                    {
                        try { socketWatch.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
                        socketWatch.Close();
                        socketWatch = null;
                    }
                    if (threadWatch != null)
                    {
                        // The old receive loop ends first, so it cannot close the new connection.
                        threadWatch.Join();
                        threadWatch = null;
                    }
                    // The redial builds a fresh AsyncSocketState and adds it to the device table;
                    // the earlier state object is not touched here.
                    ConnectToServer(_ServerIP, _ServerPort);

                }
                DisConnect = true;
            }
            catch
            { }
            return DisConnect;
        }

        /// <summary>
        /// Acts once per connection, because it clears IsRecvStr first; later calls, including the
        /// one RecMsg makes after Close, just return true.
        /// </summary>
        public bool DisConnectToServer()     //public 展出API
        {
            bool DisConnect = false;
            try
            {
                if (IsRecvStr == true)
                {
                    IsRecvStr = false;
                    Thread.Sleep(200);
                    if (socketWatch != null)
                    {
                        // A connection the peer has reset may refuse Shutdown; it is closed all the same.
                        try { socketWatch.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
                        socketWatch.Close();
                        socketWatch = null;
                    }
                    // The thread is not joined here, because RecMsg itself calls this method, and
                    // a thread waiting on its own end would never return.
                    if (threadWatch != null)
                        threadWatch = null;
                    state.state = "NG"; //process state
                    _cmd.CheckServerClose(state); //关闭连接处理操作
                }
                DisConnect = true;
            }
            catch
            { }
            return DisConnect;
        }


        //接收消息
        private void RecMsg()
        {
            int RecoverWait = 0;
            while (IsRecvStr == true)
            {
                try
                {
                    // A 1 MiB buffer is allocated on each pass; tmp keeps only the bytes read,
                    // e.g. a 37-byte reply becomes a 37-byte array.
                    Byte[] buffer = new Byte[1048576];
                    int length = socketWatch.Receive(buffer);//当没有数据时将阻塞在此
                    if (length > 0)
                    {
                        Byte[] tmp = new Byte[length];
                        Array.Copy(buffer, 0, tmp, 0, length);
                        // recvLength is written to the shared state just before parsing, so the
                        // parser sees the size of this chunk.
                        state.recvLength = length;
                        _cmd.CommandParsing(tmp, state);
                    }
                    else
                    {
                        // RecoverWait is never reset when data arrives, so the tenth empty read
                        // over the connection's whole life disconnects, with 10 ms pauses between
                        // the empty reads.
                        RecoverWait++;
                        if (RecoverWait == 10)
                        {
                            DisConnectToServer();
                            return;
                        }
                        Thread.Sleep(10); //1--10
                    }
                }
                catch (System.Net.Sockets.SocketException)
                {
                    DisConnectToServer();
                    return;
                }
                catch (Exception)
                {
                    DisConnectToServer();
                    return;
                }
            }
        }

        //10.13/11/24  sending msg
        public void SendMsg(byte[] data)
        {
            try
            {
                socketWatch.Send(data);
            }
            catch (System.Net.Sockets.SocketException)
            {
                DisConnectToServer();
            }
            catch (Exception)
            {
                DisConnectToServer();
            }
        }

        //字节数组转HEX十六进制字符串
        public static string byteToHexStr(Byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");    //X2就是大写的十六进制   
                }
            }
            return returnStr;
        }
    }

}

/*
 * Manages device connections through ITcpClient objects, which report data and status through
 * events rather than through a thread owned here. ConnectToServer subscribes the three handlers
 * and starts the client. The first state event for a client (reconnect count zero and
 * IsFirstConnect) creates and registers an AsyncSocketState, and later events update it. Sending,
 * disconnecting and delivering data all find the state in Reader.GetClientInfo by address string,
 * port string and type "client_v2", and skip "NG" entries except in UpdateClientState. Only the
 * first match is used, and received bytes go to Command.CommandParsing.
 */
using System;
using System.Collections.Generic;
using UHFReader.TcpClientHelperV2;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    class AsyncSocketTCPClient_V2  //OK  11.24 v1.0
    {
        Reader _reader;
        DeviceInformationTable _devinfo;
        Command _cmd;

        /// <summary>
        /// Refetched from Reader at the start of every lookup, so it only holds the latest
        /// snapshot.
        /// </summary>
        List<AsyncSocketState> ClientsInfo;
        public AsyncSocketTCPClient_V2(Reader reader, DeviceInformationTable devinfo, Command cmd)
        {
            this._reader = reader;
            this._devinfo = devinfo;
            this._cmd = cmd;
        }
        //多连接
        public void ConnectToServer(string[] ServerIp, int[] ServerPort, bool isReconnection)
        {

        }
        //单连接
        public bool ConnectToServer(string ServerIp, int ServerPort, bool isReconnection)
        {
            bool TrueOrFalse = false;
            try
            {
                ITcpClient tcpClient = new ITcpClient();
                tcpClient.OnRecevice += OnRecevice;
                tcpClient.OnErrorMsg += OnErrorMsg;
                tcpClient.OnStateInfo += OnStateInfo;
                tcpClient.IsReconnection = isReconnection;
                tcpClient.ServerIp = ServerIp;
                tcpClient.ServerPort = ServerPort;
                tcpClient.StartConnect();
                TrueOrFalse = true;
            }
            catch (Exception)
            {
                TrueOrFalse = false;
            }
            return TrueOrFalse;
        }
        /// <summary>
        /// Fills the state from the client's configured address and port. "Connected" gives "OK"
        /// with a millisecond timestamp; any other status gives "NG" and an empty time.
        /// IsReconnection is copied so UpdateClientState can decide whether a later "Connected"
        /// revives the entry.
        /// </summary>
        public void AddStateToDeviceInfo(ITcpClient tcpClient, string StrState)
        {
            AsyncSocketState state = new AsyncSocketState(tcpClient);
            _devinfo.AddDevice(state);
            state.ip_addr = tcpClient.ServerIp;
            state.port = tcpClient.ServerPort.ToString();
            state.types = connect.net;
            if (StrState == "Connected")
            {
                state.state = "OK";
                state.ConnectTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            }
            else
            {
                state.state = "NG";
                state.ConnectTime = "";
            }
            state.dev_mode = DevTypes.Machine;
            state.TCP_Type = "client_v2";
            state.IsReconnection = tcpClient.IsReconnection;
        }
        //多连接
        public void DisConnectToServer()
        {

        }
        #region 断开连接、发送数据
        /// <summary>
        /// 断开连接
        /// </summary>
        public bool DisConnectToServer(string ServerIp, string ServerPort)     //public 展出API
        {
            bool DisConnect = false;
            try
            {
                ClientsInfo = _reader.GetClientInfo();
                for (int i = 0; i < ClientsInfo.Count; i++)
                {
                    if (ClientsInfo[i].ip_addr == ServerIp && ClientsInfo[i].port == ServerPort &&
                        ClientsInfo[i].state != "NG" && ClientsInfo[i].TCP_Type == "client_v2")
                    {
                        ClientsInfo[i]._serverSock.IsReconnection = false;
                        ClientsInfo[i]._serverSock.StopConnect();
                        ClientsInfo[i].state = "NG";
                        ClientsInfo[i].IsReconnection = false;
                        break;
                    }
                }
                DisConnect = true;
            }
            catch (Exception)
            {
                DisConnect = false;
            }
            return DisConnect;
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        public bool SendData(string ServerIp, string ServerPort, byte[] data)     //public 展出API
        {
            bool SentIsOk = false;

            ClientsInfo = _reader.GetClientInfo();
            for (int i = 0; i < ClientsInfo.Count; i++)
            {
                if (ClientsInfo[i].ip_addr == ServerIp && ClientsInfo[i].port == ServerPort &&
                    ClientsInfo[i].state != "NG" && ClientsInfo[i].TCP_Type == "client_v2")
                {
                    SentIsOk = ClientsInfo[i]._serverSock.SendData(data);
                    break;
                }
            }
            return SentIsOk;
        }
        #endregion
        /// <summary>
        /// NetConfig holds the server address at index 0 and the port at index 1; events with null
        /// data are dropped.
        /// </summary>
        public void OnRecevice(object sender, TcpClientReceviceEventArgs args)
        {
            byte[] data = args.Data;
            string serverIp = args.NetConfig[0];
            string serverPort = args.NetConfig[1];

            if (data != null)
                UpdateClientRecvData(serverIp, serverPort, data);
        }
        public void UpdateClientRecvData(string ServerIp, string ServerPort, byte[] data)
        {
            ClientsInfo = _reader.GetClientInfo();
            for (int i = 0; i < ClientsInfo.Count; i++)
            {
                if (ClientsInfo[i].ip_addr == ServerIp && ClientsInfo[i].port == ServerPort &&
                    ClientsInfo[i].state != "NG" && ClientsInfo[i].TCP_Type == "client_v2")
                {
                    ClientsInfo[i].recvLength = data.Length;
                    _cmd.CommandParsing(data, ClientsInfo[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Error events are subscribed but cause no action.
        /// </summary>
        public void OnErrorMsg(object sender, TcpClientErrorEventArgs args)
        {
        }

        /// <summary>
        /// For example, a first attempt that fails with reconnection on registers the entry as
        /// "NG"; a later "Connected" event then goes through UpdateClientState and sets it to "OK".
        /// </summary>
        public void OnStateInfo(object sender, TcpClientStateEventArgs args)
        {
            SocketState state = args.State;
            string stateInfo = args.StateInfo;
            string StrState = state.ToString();
            string serverIp = args.NetConfig[0];
            string serverPort = args.NetConfig[1];
            int tryCounts = args.TcpClient._reConnectCount;
            if (tryCounts == 0 && args.TcpClient.IsFirstConnect)
            {
                AddStateToDeviceInfo(args.TcpClient, StrState);
                return;
            }
            else
            {
                UpdateClientState(serverIp, serverPort, StrState);
            }
        }
        /// <summary>
        /// Status names are compared as SocketState enum strings. Unlike the other lookups, "NG"
        /// entries are not skipped, so a reconnect can revive them. "Disconnect" only changes
        /// entries that are "OK", and a match that fits no case lets the loop go on to the next
        /// entry.
        /// </summary>
        public void UpdateClientState(string ServerIp, string ServerPort, string strState)
        {
            ClientsInfo = _reader.GetClientInfo();
            for (int i = 0; i < ClientsInfo.Count; i++)
            {
                if (ClientsInfo[i].ip_addr == ServerIp && ClientsInfo[i].port == ServerPort &&
                    ClientsInfo[i].TCP_Type == "client_v2")
                {
                    if (strState == "Connecting")
                    {
                        return;
                    }
                    if (strState == "Connected" && ClientsInfo[i].IsReconnection == true)
                    {
                        ClientsInfo[i].state = "OK";
                        ClientsInfo[i].ConnectTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        return;
                    }
                    if (strState == "Disconnect" && ClientsInfo[i].state == "OK")
                    {
                        ClientsInfo[i].DisConnectTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        ClientsInfo[i].state = "NG";
                        return;
                    }
                }
            }
        }
    }
}

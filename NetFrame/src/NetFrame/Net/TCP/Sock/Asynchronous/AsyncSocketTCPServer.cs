using System;
using System.Net;
using System.Net.Sockets;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// This library's TCP server, which networked readers dial. Each accepted reader becomes an
    /// AsyncSocketState of TCP_Type "server" in the device table, and each read is handed to
    /// DataReceived before the next one starts. A closed connection stays in the table as "NG"
    /// until DeviceInformationTable.Update removes it.
    /// </summary>
    class AsyncSocketTCPServer : IDisposable
    {
        private IPAddress address;
        private int port;
        private int maxClient;
        private DeviceInformationTable devinfo;
        private Command cmd;
        private Socket listener;

        public event EventHandler<AsyncSocketEventArgs> DataReceived;
        public event EventHandler<AsyncSocketEventArgs> ClientConnected;
        public event EventHandler<AsyncSocketEventArgs> ClientDisconnected;
        public event EventHandler<AsyncSocketEventArgs> CompletedSend;

        public AsyncSocketTCPServer(IPAddress ip, int port, int maxClient, DeviceInformationTable devinfo, Command cmd)
        {
            this.address = ip;
            this.port = port;
            this.maxClient = maxClient;
            this.devinfo = devinfo;
            this.cmd = cmd;
        }

        /// <summary>
        /// Binds and starts accepting. A port that is taken throws to the caller.
        /// </summary>
        public void Start()
        {
            listener = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(new IPEndPoint(address, port));
            listener.Listen(100);
            listener.BeginAccept(new AsyncCallback(HandleAccepted), listener);
        }

        private void HandleAccepted(IAsyncResult ar)
        {
            Socket server = (Socket)ar.AsyncState;
            Socket client;
            try
            {
                client = server.EndAccept(ar);
                server.BeginAccept(new AsyncCallback(HandleAccepted), server);
            }
            catch (Exception)
            {
                // The listener was closed by Dispose.
                return;
            }
            if (CountServerClients() >= maxClient)
            {
                client.Close();
                return;
            }
            IPEndPoint remote = (IPEndPoint)client.RemoteEndPoint;
            AsyncSocketState state = new AsyncSocketState(client);
            state.ip_addr = remote.Address.ToString();
            state.port = remote.Port.ToString();
            state.types = connect.net;
            state.state = "OK";
            // 99 leaves the type to be detected from the first frames.
            if (Command.DevMode != 99)
                state.dev_mode = Command.DevMode;
            else state.dev_mode = -1;
            state.TCP_Type = "server";
            state.ConnectTime = Conversion.NowTime();
            devinfo.AddDevice(state);
            if (ClientConnected != null)
            {
                ClientConnected(this, new AsyncSocketEventArgs(state));
            }
            cmd.SendReaderNotiveMsg(NoticeType.Connected, state);
            Receive(state);
        }

        private int CountServerClients()
        {
            int count = 0;
            lock (devinfo._clients)
            {
                foreach (AsyncSocketState item in devinfo._clients)
                {
                    if (item.TCP_Type == "server" && item.state != "NG")
                        count++;
                }
            }
            return count;
        }

        private void Receive(AsyncSocketState state)
        {
            byte[] buffer = new byte[8192];
            try
            {
                state.socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, ar => HandleReceived(ar, state, buffer), null);
            }
            catch (Exception)
            {
                Close(state);
            }
        }

        private void HandleReceived(IAsyncResult ar, AsyncSocketState state, byte[] buffer)
        {
            int length;
            try
            {
                length = state.socket.EndReceive(ar);
            }
            catch (Exception)
            {
                length = 0;
            }
            // Zero bytes means the reader closed its side. A connection already closed here is
            // not reported again.
            if (length <= 0 || state.state == "NG")
            {
                Close(state);
                return;
            }
            byte[] data = new byte[length];
            Array.Copy(buffer, 0, data, 0, length);
            state.RecvDataBuffer = data;
            state.recvLength = length;
            try
            {
                if (DataReceived != null)
                {
                    DataReceived(this, new AsyncSocketEventArgs(state));
                }
            }
            catch (Exception)
            {
            }
            Receive(state);
        }

        /// <summary>
        /// Throws when the connection is closed, so that Reader.Send reports the failure.
        /// </summary>
        public void Send(AsyncSocketState state, byte[] data)
        {
            try
            {
                state.socket.Send(data);
            }
            catch (SocketException)
            {
                Close(state);
                throw;
            }
            if (CompletedSend != null)
            {
                CompletedSend(this, new AsyncSocketEventArgs(state));
            }
        }

        /// <summary>
        /// Closes one connection and marks it "NG", with notice "1". The table lock makes a failed
        /// receive that races with this, or with CloseAllNetClient, find the entry already NG.
        /// </summary>
        public void Close(AsyncSocketState state)
        {
            lock (devinfo._clients)
            {
                if (state.state == "NG")
                {
                    return;
                }
                devinfo.Close(state);
            }
            if (ClientDisconnected != null)
            {
                ClientDisconnected(this, new AsyncSocketEventArgs(state));
            }
        }

        public void CloseAllNetClient()
        {
            devinfo.CloseAllNetClient();
        }

        /// <summary>
        /// Stops accepting. Connections stay open until CloseAllNetClient.
        /// </summary>
        public void Dispose()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }
    }
}

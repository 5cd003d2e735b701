using System;
using System.Net.Sockets;
using System.Threading;

namespace UHFReader.TcpClientHelperV2
{
    /// <summary>
    /// A TCP client that connects on a background thread, hands each read to OnRecevice and
    /// reports its state through OnStateInfo. The first notification is the outcome of the first
    /// attempt, Connected or Disconnect. With IsReconnection on, a failed attempt or a dropped link
    /// is retried once a second, each retry counted in _reConnectCount.
    /// </summary>
    public class ITcpClient
    {
        private const int ReconnectDelay = 1000;

        public string ServerIp;
        public int ServerPort;
        public bool IsReconnection;
        public int _reConnectCount = 0;
        /// <summary>
        /// True until the first state notification has been delivered.
        /// </summary>
        public bool IsFirstConnect = true;

        public event EventHandler<TcpClientReceviceEventArgs> OnRecevice;
        public event EventHandler<TcpClientErrorEventArgs> OnErrorMsg;
        public event EventHandler<TcpClientStateEventArgs> OnStateInfo;

        private Socket socket;
        private volatile bool stopped;

        public bool StartConnect()
        {
            stopped = false;
            Thread thread = new Thread(ConnectLoop);
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>
        /// Closes the connection and ends the connect and receive loops, without reconnecting.
        /// </summary>
        public void StopConnect()
        {
            stopped = true;
            Socket current = socket;
            socket = null;
            if (current != null)
            {
                try
                {
                    current.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
                current.Close();
                RaiseState("Disconnect", SocketState.Disconnect);
            }
        }

        public bool SendData(byte[] data)
        {
            Socket current = socket;
            if (current == null)
            {
                return false;
            }
            try
            {
                current.Send(data);
                return true;
            }
            catch (Exception ex)
            {
                RaiseError(ex.Message);
                return false;
            }
        }

        private void ConnectLoop()
        {
            while (!stopped)
            {
                Socket current = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    current.Connect(CommonMethod.HostnameToIp(ServerIp), ServerPort);
                }
                catch (Exception ex)
                {
                    current.Close();
                    RaiseError(ex.Message);
                    RaiseState("Disconnect", SocketState.Disconnect);
                    if (!WaitToReconnect())
                        return;
                    continue;
                }
                if (stopped)
                {
                    current.Close();
                    return;
                }
                socket = current;
                RaiseState("Connected", SocketState.Connected);
                ReceiveLoop(current);
                if (stopped)
                    return;
                socket = null;
                current.Close();
                RaiseState("Disconnect", SocketState.Disconnect);
                if (!WaitToReconnect())
                    return;
            }
        }

        /// <summary>
        /// Returns when the peer closes the connection or a read fails.
        /// </summary>
        private void ReceiveLoop(Socket current)
        {
            byte[] buffer = new byte[8192];
            while (!stopped)
            {
                int length;
                try
                {
                    length = current.Receive(buffer);
                }
                catch (Exception)
                {
                    return;
                }
                if (length <= 0)
                {
                    return;
                }
                byte[] data = new byte[length];
                Array.Copy(buffer, 0, data, 0, length);
                TcpClientReceviceEventArgs args = new TcpClientReceviceEventArgs(data, NetConfig());
                CommonMethod.EventInvoket(() => { if (OnRecevice != null) OnRecevice(this, args); });
            }
        }

        private bool WaitToReconnect()
        {
            if (!IsReconnection || stopped)
            {
                return false;
            }
            Thread.Sleep(ReconnectDelay);
            _reConnectCount++;
            RaiseState("Reconnection", SocketState.Reconnection);
            return !stopped && IsReconnection;
        }

        /// <summary>
        /// The server's address and port as they were given, which is how the table entry knows them.
        /// </summary>
        private string[] NetConfig()
        {
            return new string[] { ServerIp, ServerPort.ToString() };
        }

        private void RaiseState(string stateInfo, SocketState state)
        {
            TcpClientStateEventArgs args = new TcpClientStateEventArgs(stateInfo, state, NetConfig(), this);
            CommonMethod.EventInvoket(() => { if (OnStateInfo != null) OnStateInfo(this, args); });
            IsFirstConnect = false;
        }

        private void RaiseError(string message)
        {
            TcpClientErrorEventArgs args = new TcpClientErrorEventArgs(message, NetConfig());
            CommonMethod.EventInvoket(() => { if (OnErrorMsg != null) OnErrorMsg(this, args); });
        }
    }
}

using System;
using System.Net.Sockets;
using UHFReader.TcpClientHelperV2;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// One connection to a reader: a socket accepted by the server or dialled by the client, a
    /// reconnecting ITcpClient, or a serial port. ip_addr and port together identify it in the
    /// device table, and state is "OK" while it is live and "NG" once it is closed.
    /// </summary>
    public class AsyncSocketState
    {
        /// <summary>
        /// The socket of a TCP connection; null for the other kinds.
        /// </summary>
        internal Socket socket;
        public ITcpClient _serverSock;

        public string ip_addr;
        public string port;
        public string com;
        public connect types;
        public string TCP_Type;
        public string state = "OK";
        /// <summary>
        /// DevTypes.Module, DevTypes.Machine, or -1 while the type is still being detected.
        /// </summary>
        public int dev_mode = -1;
        /// <summary>
        /// A machine's id as 8 upper-case hex digits; "" for a module.
        /// </summary>
        public string dev = "";
        public bool isScrambleTag = false;
        public bool heartbeat = false;
        public bool IsReconnection = false;
        public string ConnectTime = "";
        public string DisConnectTime = "";
        public string Datagram;

        public byte[] RecvDataBuffer;
        public int recvLength;
        public byte[] ComRecvBuffer;
        /// <summary>
        /// Bytes collected while the device type is detected, and how many of them are filled.
        /// </summary>
        public byte[] RecvTypeData = new byte[102400];
        public int WriteIndex = 0;
        public int InputDataIndex = 0;

        public AsyncSocketState(Socket socket)
        {
            this.socket = socket;
        }

        public AsyncSocketState(ITcpClient tcpClient)
        {
            _serverSock = tcpClient;
        }

        public AsyncSocketState(string portName)
        {
            com = portName;
        }

        public void InitComBuffer(int length)
        {
            ComRecvBuffer = new byte[length];
        }

        /// <summary>
        /// Closes the socket this connection owns. It never throws and may be called again; a
        /// serial port is closed by its ComSR.
        /// </summary>
        public void Close()
        {
            if (socket != null)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (Exception)
                {
                }
                socket.Close();
            }
            if (_serverSock != null)
            {
                _serverSock.IsReconnection = false;
                _serverSock.StopConnect();
            }
        }
    }
}

/*
 * Shared helpers and event-argument types for the ITcpClient-based client. HostnameToIp turns a
 * host name or address literal into an address string. EventInvoket runs a callback on the thread
 * of the first open Windows Forms form when that form requires marshaling, and directly otherwise.
 * The event-argument classes carry the payload, error text or status along with a NetConfig pair,
 * which handlers read as address [0] and port [1].
 */
using System;

namespace UHFReader.TcpClientHelperV2
{
    #region CommonMethod
    public class CommonMethod
    {
        /*=========================================================================*/
        //域名或者ip==>ip
        internal static string HostnameToIp(string hostname)
        {
            try
            {
                //If IP address, return hostname string, if not get IP by dns query
                System.Net.IPAddress ip;
                // A literal is returned as IPAddress.ToString formats it; otherwise the first DNS
                // address is used, which may be IPv6. Any exception is rethrown with its original
                // stack.
                if (System.Net.IPAddress.TryParse(hostname, out ip))
                    return ip.ToString();
                else//if not ip
                    return System.Net.Dns.GetHostEntry(hostname).AddressList[0].ToString();
            }
            catch
            {
                throw;
            }
        }
        /*=========================================================================*/
        //事件调用
        public delegate void Action();//无参数，无返回值
        public delegate TResult Func<TResult>(); //无参，返回值存在
        public delegate TResult Func<T, TResult>(T a); //1个参数，返回值存在
        public delegate TResult Func<T1, T2, TResult>(T1 arg1, T2 arg2);//2个参数，返回值存在
        public delegate TResult Func<T1, T2, T3, TResult>(T1 arg1, T2 arg2, T3 arg3);//3个参数
        public delegate TResult Func<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);//4个参数

        /// <summary>
        /// Form.Invoke is synchronous: the caller waits until the form's thread has run func. With
        /// no forms open, func runs on the calling thread.
        /// </summary>
        internal static void EventInvoket(Action func)
        {
            System.Windows.Forms.Form mainform = null;

            if (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                mainform = System.Windows.Forms.Application.OpenForms[0];
            }
            if (mainform != null && mainform.InvokeRequired)
            {
                mainform.Invoke(func);
            }
            else
            {
                func();
            }
        }

        /// <summary>
        /// Returns func's result, taken from Invoke's return value when the call is marshaled.
        /// </summary>
        internal static object EventInvoket(Func<object> func)
        {
            object retObj;
            System.Windows.Forms.Form mainform = null;

            if (System.Windows.Forms.Application.OpenForms.Count > 0)
            {
                mainform = System.Windows.Forms.Application.OpenForms[0];
            }
            if (mainform != null && mainform.InvokeRequired)
            {
                retObj = mainform.Invoke(func);
            }
            else
            {
                retObj = func();
            }
            return retObj;
        }

        /*=========================================================================*/
    }
    #endregion

    /*=========================================================================*/
    //客户端连接信息
    public class ClientInfo
    {
        /// <summary>
        /// 服务器端记录的客户端
        /// </summary>
        public int ClientId { get; set; }
        /// <summary>
        /// 客户端唯一标识
        /// </summary>
        public string ClientNo { get; set; }
        /// <summary>
        /// By default the heartbeat check is in encoding-string mode, with an empty byte pattern
        /// and an empty string.
        /// </summary>
        public HeartCheckType HeartCheckType = HeartCheckType.EncodingString;
        public byte[] HeartbeatByte = new byte[] { };
        public string Heartbeat = "";
    }
    /*=========================================================================*/
    #region BufferInfo
    public class BufferInfo
    {
        /// <summary>
        /// Internal access to a backup buffer that starts out null.
        /// </summary>
        internal byte[] BufferBackup { get { return _bufferBackup; } set { _bufferBackup = value; } }
        private byte[] _bufferBackup = null;
        /// <summary>
        /// Both transfer buffers are fixed at 1024 bytes on creation.
        /// </summary>
        public byte[] ReceivedBuffer = new byte[1024];
        public byte[] SendBuffer = new byte[1024];
        public string RecevidMsg = "";
    }
    #endregion
    /*=========================================================================*/
    #region TcpClientReceviceEventArgs
    public class TcpClientReceviceEventArgs : EventArgs
    {
        public TcpClientReceviceEventArgs(byte[] data, string[] netConfig)
        {
            this.Data = data;
            this.NetConfig = netConfig;
        }
        public byte[] Data { get; set; }
        //对服务端就是客户端的地址和端口。对客户端就是服务端的地址和端口
        public string[] NetConfig { get; set; }
    }
    #endregion
    /*=========================================================================*/
    #region TcpClientErrorEventArgs
    public class TcpClientErrorEventArgs : EventArgs
    {
        public TcpClientErrorEventArgs(string errorMsg, string[] netConfig)
        {
            this.ErrorMsg = errorMsg;
            this.NetConfig = netConfig;
        }
        public string ErrorMsg { get; set; }
        //对服务端就是客户端的地址和端口。对客户端就是服务端的地址和端口
        public string[] NetConfig { get; set; }
    }
    #endregion
    /*=========================================================================*/
    #region TcpClientStateEventArgs
    public class TcpClientStateEventArgs : EventArgs
    {
        /// <summary>
        /// The client reference lets handlers read its reconnect count and first-connect flag, as
        /// OnStateInfo does.
        /// </summary>
        public TcpClientStateEventArgs(string stateInfo, SocketState state, string[] netConfig, ITcpClient tcpClient)
        {
            this.StateInfo = stateInfo;
            this.State = state;
            this.NetConfig = netConfig;
            this.TcpClient = tcpClient;
        }
        public string StateInfo { get; set; }
        public SocketState State { get; set; }
        //对服务端就是客户端的地址和端口。对客户端就是服务端的地址和端口
        public string[] NetConfig { get; set; }
        //上下文,主要对于服务端
        public ITcpClient TcpClient { get; set; }
    }
    #endregion
    /*=========================================================================*/
}

/*
 * Keeps a shared list of AsyncSocketState connections and locks on that list itself, so adding,
 * removing, updating and bulk closing can run from different threads. Entries are matched by their
 * ip_addr and port pair, and each update method copies one field from the passed state onto the
 * first match. Closing a state clears its buffers, marks it "NG" and sends a disconnect notice
 * through the Command given to the constructor. Update later removes every "NG" entry.
 */
#region Header
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using NetFrame.Net.TCP.Sock.Asynchronous;
#endregion

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
	/// Class implementing the basic connection information for a client.
    /// </summary>
    internal class DeviceInformationTable//Client Information Table
    {
        #region Members
        public Command cmd;
        /// <summary>
        /// Set only through client_counts; AddDevice and DeleteDevice leave it unchanged.
        /// </summary>
        private int _client_counts;//Total of clients
        public List<AsyncSocketState> _clients;    //Client List
        public int client_counts
        {
            get { return _client_counts; }
            set { _client_counts = value; }
        }
        #endregion
        #region Constructor
        public DeviceInformationTable(Command _cmd)
        {
            cmd = _cmd;
            _clients = new List<AsyncSocketState>();
        }
        public bool AddDevice(AsyncSocketState state)
        {
            lock (_clients)
            {
                _clients.Add(state);
            }

            // List.Add accepts duplicates, so the same state can be listed twice; the result is
            // true in every case.
            return true;
        }

        public bool DeleteDevice(AsyncSocketState state)
        {
            lock (_clients)
            {
                // Remove drops only the first equal entry and does nothing if the state is absent,
                // yet true is still returned.
                _clients.Remove(state);
            }
            return true;
        }

        public void Close(AsyncSocketState state)
        {
            if (state != null){
                state.Datagram = null; 
                state.RecvDataBuffer = null;
                // The state is marked "NG" after its socket is closed, so a later Update drops it
                // from the list; the disconnect notice goes out last, carrying the stamped time.
                state.Close();
                state.state = "NG";
                state.DisConnectTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                cmd.SendReaderNotiveMsg(NoticeType.DisConnect, state);
            }
        }

        public void ChangedValue(AsyncSocketState state)
        {
            lock (_clients)
            {
                for (int i = 0; i < _clients.Count; i++)
                {
                    // Only the first entry with the same address and port is updated; if none
                    // matches, nothing changes.
                    if (state.ip_addr == _clients[i].ip_addr && state.port == _clients[i].port)
                    {
                        _clients[i].state = state.state;
                        break;
                    }
                }
            }
        }

        public void Register(AsyncSocketState state)
        {
            lock (_clients)
            {
                // Only connections whose types is connect.net get their dev copied; other states
                // are ignored.
                if (state.types == connect.net)
                {
                    for (int i = 0; i < _clients.Count; i++)
                    {
                        if (state.ip_addr == _clients[i].ip_addr && state.port == _clients[i].port)
                        {
                            _clients[i].dev = state.dev;
                            break;
                        }
                    }
                }
            }
        }

        public void HeartBeatEnable(AsyncSocketState state)
        {
            lock (_clients)
            {
                for (int i = 0; i < _clients.Count; i++)
                {
                    if (state.ip_addr == _clients[i].ip_addr && state.port == _clients[i].port)
                    {
                        _clients[i].heartbeat = state.heartbeat;
                        break;
                    }
                }
            }
        }

        public void Update()
        {
            lock (_clients)
            {
                for (int i = 0; i < _clients.Count; i++)
                {
                    if (_clients[i].state == "NG")
                    {
                        DeleteDevice(_clients[i]);
                        // DeleteDevice takes the same lock again, which C# allows on one thread,
                        // and the entries shift left. For example, with [A(NG), B], A is removed
                        // at i=0, i becomes -1 and then 0, so B is still checked.
                        i--;
                    }
                }
            }
        }

        public void CloseAllClient()
        {
            lock (_clients)
            {
                foreach (AsyncSocketState item in _clients)
                {
                    // Close never removes items, so the foreach is not disturbed; Clear then
                    // empties the list.
                    Close(item);
                }
       
                _clients.Clear();
            }
        }

        public void CloseAllNetClient()
        {
            lock (_clients)
            {
                for (int i = 0; i < _clients.Count; i++)
                {
                    if (_clients[i].types == connect.net)
                    {
                        if ((_clients[i].state == "OK") && (_clients[i].TCP_Type == "server"))
                        {
                            Close(_clients[i]);
                        }
                    }
                }
                // The Close calls above set those server clients to "NG", so Update removes them
                // along with any entries that were already "NG".
                Update();
            }
        }
        #endregion
    }
}

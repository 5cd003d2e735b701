/*
 * Gives tests a Reader whose command events are recorded into lock-guarded lists, plus sockets
 * that play the device on either side of a connection. ReaderHarness hooks four events in its
 * constructor, starts the Reader's server on a free loopback port, and polls the recorded lists or
 * the client table with Wait until a condition holds or five seconds pass. FakeDevice dials that
 * server, or is handed an accepted socket by FakeDeviceListener, sends frames it builds with Frame
 * and MachineFrame, and reads requests back with ReadFrame. A test typically calls Connect, then
 * Ask for each request, and disposes the harness so the server is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NetFrame.Net.TCP.Sock.Asynchronous;
using Xunit;

namespace NetFrame.Tests
{
    /// <summary>
    /// A Reader as an application holds it, with every line, notice and message it raises recorded.
    /// </summary>
    internal sealed class ReaderHarness : IDisposable
    {
        public readonly Reader Reader = new Reader();
        /// <summary>
        /// Events may fire on socket threads, so these lists are touched only under their own lock,
        /// in Add and Snapshot.
        /// </summary>
        private readonly List<string> lines = new List<string>();
        private readonly List<string> notices = new List<string>();
        private readonly List<string> appMessages = new List<string>();
        private readonly List<string> sscom = new List<string>();
        /// <summary>
        /// Zero until Connect first starts the server; later Connect calls dial the same port.
        /// </summary>
        private int serverPort;

        public ReaderHarness()
        {
            // Handlers are attached before any server starts, so no event from a connection can be
            // missed.
            Reader.cmd.ShowEPC_Event += (s, e) => Add(lines, e.CommandRespond);
            Reader.cmd.ReaderNotice_Event += (s, e) => Add(notices, e.Notice);
            Reader.cmd.AppLayerMsg_Event += (s, e) => Add(appMessages, e.CommandRespond);
            Reader.cmd.SSCOM_Event += (s, e) => Add(sscom, e.CommandRespond);
        }

        /// <summary>
        /// Each read returns a fresh copy, so an index taken earlier stays valid while more lines
        /// arrive.
        /// </summary>
        public List<string> Lines { get { return Snapshot(lines); } }
        public List<string> Notices { get { return Snapshot(notices); } }
        public List<string> AppMessages { get { return Snapshot(appMessages); } }
        public List<string> SSCOM { get { return Snapshot(sscom); } }

        public int StartServer()
        {
            // The port comes from a probe listener that is stopped before the Reader's server
            // binds it.
            int port = FreePort();
            Reader.ServerStart(IPAddress.Loopback, port);
            return port;
        }

        /// <summary>
        /// Starts the server once and has a reader dial it and be detected: a machine by the
        /// trailer on its first frame, a module by a second frame after its first.
        /// </summary>
        public FakeDevice Connect(bool machine, out AsyncSocketState state)
        {
            if (serverPort == 0)
                serverPort = StartServer();
            FakeDevice device = FakeDevice.Dial(serverPort);
            // Lines already recorded are counted so the wait below looks only at lines raised for
            // this device.
            int before = Lines.Count;
            if (machine)
                device.Send(FakeDevice.MachineFrame(0x8B, 1, 2, 3));
            else
                device.Send(FakeDevice.Join(FakeDevice.Frame(0x8B, 1, 2, 3), FakeDevice.Frame(0x8A, 1, 2, 3)));
            // The client entry is matched by the device's local port as text and by a dev_mode
            // other than -1, which holds only once its type is detected.
            string port = device.LocalPort.ToString();
            state = WaitClient(s => s.port == port && s.dev_mode != -1);
            // A machine's line comes from its first frame, while a module's detection needs the
            // second frame, so a module waits for index before+1.
            LineAt(before + (machine ? 0 : 1));
            return device;
        }

        /// <summary>
        /// The application's call sends one request; the device reads it and answers with reply.
        /// Returns the first line that comes back.
        /// </summary>
        public string Ask(FakeDevice device, Action call, byte[] reply)
        {
            // Counted before the call so the returned line is the first raised after this request,
            // not an older one.
            int before = Lines.Count;
            call();
            // Reading the request first waits until the application has actually sent it and
            // checks that it starts with BB.
            device.ReadFrame();
            device.Send(reply);
            return LineAt(before);
        }

        public string LineAt(int index)
        {
            // On timeout the message lists every line seen so far.
            Wait(() => Lines.Count > index, "line " + index + "; got " + string.Join(" | ", Lines));
            return Lines[index];
        }

        public string WaitLine(Func<string, bool> match)
        {
            return WaitIn(lines, match);
        }

        public void WaitNotice(string code)
        {
            WaitIn(notices, n => n == code);
        }

        public string WaitAppMessage(Func<string, bool> match)
        {
            return WaitIn(appMessages, match);
        }

        public AsyncSocketState WaitClient(Func<AsyncSocketState, bool> match)
        {
            AsyncSocketState found = null;
            // found is assigned inside the condition, so the entry from the successful poll is
            // returned.
            Wait(() => (found = Reader.GetClientInfos().Find(s => match(s))) != null, "a client in the table");
            return found;
        }

        private string WaitIn(List<string> list, Func<string, bool> match)
        {
            string found = null;
            // The match runs on a snapshot, so events arriving during the search do not disturb
            // it.
            Wait(() => (found = Snapshot(list).Find(x => match(x))) != null, "an event; got " + string.Join(" | ", Snapshot(list)));
            return found;
        }

        public static void Wait(Func<bool> condition, string what)
        {
            // Polls every 10 ms; the Assert fails the test once five seconds pass without the
            // condition holding.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(10);
            }
        }

        private static void Add(List<string> list, string item)
        {
            lock (list)
            {
                list.Add(item);
            }
        }

        private static List<string> Snapshot(List<string> list)
        {
            lock (list)
            {
                return new List<string>(list);
            }
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            // The command timer is switched off before the server closes.
            Reader.cmd.time.Enabled = false;
            Reader.ServerClose();
        }
    }

    /// <summary>
    /// A socket playing the reader device.
    /// </summary>
    internal sealed class FakeDevice : IDisposable
    {
        /// <summary>
        /// MachineFrame appends these bytes, and a detected machine shows them in state.dev as
        /// 0A1B2C3D.
        /// </summary>
        public static readonly byte[] MachineId = { 0x0A, 0x1B, 0x2C, 0x3D };
        private readonly Socket socket;

        public FakeDevice(Socket socket)
        {
            this.socket = socket;
            // Each Receive blocks at most 5000 ms and then throws a SocketException.
            socket.ReceiveTimeout = 5000;
        }

        public static FakeDevice Dial(int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(IPAddress.Loopback, port);
            return new FakeDevice(socket);
        }

        public int LocalPort
        {
            get { return ((IPEndPoint)socket.LocalEndPoint).Port; }
        }

        public void Send(params byte[][] parts)
        {
            foreach (byte[] part in parts)
            {
                // Each part goes out in its own Send call, though TCP may still merge or split
                // them on the way.
                socket.Send(part);
            }
        }

        /// <summary>
        /// Reads exactly count bytes.
        /// </summary>
        public byte[] Read(int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                // Receive may return fewer bytes than asked, so the loop continues at offset read.
                int n = socket.Receive(data, read, count - read, SocketFlags.None);
                // 0 means the peer closed before count bytes came.
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return data;
        }

        /// <summary>
        /// Reads one frame: BB cmd len payload checksum 0D 0A.
        /// </summary>
        public byte[] ReadFrame()
        {
            byte[] head = Read(3);
            Assert.Equal(0xBB, head[0]);
            // head[2] is the payload length; payload, checksum and 0D 0A together take that length
            // + 3 bytes.
            return Join(head, Read(head[2] + 3));
        }

        /// <summary>
        /// True once the other side has closed the connection.
        /// </summary>
        public bool IsClosedByPeer()
        {
            try
            {
                // Receive returns 0 on an orderly close; any SocketException also counts as
                // closed.
                return socket.Receive(new byte[64]) == 0;
            }
            catch (SocketException)
            {
                return true;
            }
        }

        /// <summary>
        /// Drops the connection with a reset instead of a close.
        /// </summary>
        public void Reset()
        {
            // Lingering with a zero timeout makes Close send a TCP reset and discard unsent data.
            socket.LingerState = new LingerOption(true, 0);
            socket.Close();
        }

        public void Dispose()
        {
            socket.Close();
        }

        public static byte[] Join(params byte[][] parts)
        {
            List<byte> joined = new List<byte>();
            foreach (byte[] part in parts)
                joined.AddRange(part);
            return joined.ToArray();
        }

        /// <summary>
        /// A module frame: BB cmd len payload checksum 0D 0A.
        /// </summary>
        public static byte[] Frame(byte cmd, params byte[] payload)
        {
            // Six framing bytes: head, command, length, checksum, CR and LF.
            byte[] frame = new byte[payload.Length + 6];
            frame[0] = 0xBB;
            frame[1] = cmd;
            frame[2] = (byte)payload.Length;
            payload.CopyTo(frame, 3);
            // The checksum is the low byte of command + length + payload bytes; Frame(0x80, 0x01)
            // sums to 0x82.
            int sum = cmd + payload.Length;
            foreach (byte b in payload)
                sum += b;
            frame[payload.Length + 3] = (byte)sum;
            frame[payload.Length + 4] = 0x0D;
            frame[payload.Length + 5] = 0x0A;
            return frame;
        }

        /// <summary>
        /// A machine frame: the module frame, then 7E 7E, the four id bytes and one more byte.
        /// </summary>
        public static byte[] MachineFrame(byte cmd, params byte[] payload)
        {
            byte[] frame = Frame(cmd, payload);
            // Seven extra bytes: 7E 7E, four id bytes and a last byte left at zero.
            byte[] result = new byte[frame.Length + 7];
            frame.CopyTo(result, 0);
            result[frame.Length] = 0x7E;
            result[frame.Length + 1] = 0x7E;
            MachineId.CopyTo(result, frame.Length + 2);
            return result;
        }
    }

    /// <summary>
    /// A listening socket playing a reader that this library dials.
    /// </summary>
    internal sealed class FakeDeviceListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose the port, which Port reads back.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

        public FakeDeviceListener()
        {
            listener.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public FakeDevice Accept()
        {
            // Poll waits up to 5,000,000 microseconds, five seconds, for a pending connection, so
            // AcceptSocket does not block a failing test forever.
            Assert.True(listener.Server.Poll(5000000, SelectMode.SelectRead), "no connection came");
            return new FakeDevice(listener.AcceptSocket());
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}

// A plain stand-in for a networked UHF RFID reader, so that NetFrame can be tried without a
// device. It is not a reader's firmware: it answers each request frame with the reply frames that
// a replies file lists for the request's command byte, and does nothing else.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace ReaderStandIn
{
    /// <summary>
    /// ReaderStandIn dial HOST PORT REPLIES [ID]  connects to a Reader's server (ServerStart).
    /// ReaderStandIn listen PORT REPLIES [ID]     waits on 127.0.0.1 for ConnectToServer(_V2).
    /// ID is 8 hex digits; with it the replies are machine frames, which end in 7E 7E, the id and
    /// one more byte. REPLIES has one reply frame a line: the request's command byte, the reply's
    /// command byte and its payload, all in hex; '#' starts a comment. The length, the checksum,
    /// CR LF and the trailer are added here.
    /// </summary>
    internal static class Program
    {
        private static Dictionary<byte, List<byte[]>> replies = new Dictionary<byte, List<byte[]>>();
        private static byte[] id;

        private static int Main(string[] args)
        {
            bool dial = args.Length >= 4 && args[0] == "dial";
            bool listen = args.Length >= 3 && args[0] == "listen";
            if (!dial && !listen)
            {
                Console.Error.WriteLine("usage: ReaderStandIn dial HOST PORT REPLIES [ID] | listen PORT REPLIES [ID]");
                return 2;
            }
            int next = dial ? 3 : 2;
            if (args.Length > next + 1)
            {
                id = HexBytes(args[next + 1]);
                if (id.Length != 4)
                {
                    Console.Error.WriteLine("ID must be 4 bytes: 8 hex digits");
                    return 2;
                }
            }
            ReadReplies(args[next]);

            if (dial)
            {
                TcpClient client = new TcpClient(args[1], int.Parse(args[2]));
                Console.WriteLine("connected to " + args[1] + ":" + args[2]);
                Serve(client.GetStream());
                client.Close();
                return 0;
            }
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + args[1]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Console.WriteLine("connection from " + client.Client.RemoteEndPoint);
                    Serve(client.GetStream());
                }
            }
        }

        private static void ReadReplies(string path)
        {
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Split('#')[0].Trim();
                if (line == "")
                    continue;
                byte[] bytes = HexBytes(line);
                if (bytes.Length < 2)
                    throw new FormatException("a reply needs a request and a reply command byte: " + raw);
                byte[] payload = new byte[bytes.Length - 2];
                Array.Copy(bytes, 2, payload, 0, payload.Length);
                List<byte[]> frames;
                if (!replies.TryGetValue(bytes[0], out frames))
                {
                    frames = new List<byte[]>();
                    replies.Add(bytes[0], frames);
                }
                frames.Add(Frame(bytes[1], payload));
            }
        }

        /// <summary>
        /// Hex pairs, with or without spaces between them.
        /// </summary>
        private static byte[] HexBytes(string text)
        {
            text = text.Replace(" ", "").Replace("\t", "");
            if (text.Length % 2 != 0)
                throw new FormatException("odd number of hex digits: " + text);
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(text.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// BB cmd len payload checksum 0D 0A, the checksum being the low byte of the sum of cmd,
        /// len and the payload; with an id, then 7E 7E, the id and 00.
        /// </summary>
        private static byte[] Frame(byte cmd, byte[] payload)
        {
            List<byte> frame = new List<byte> { 0xBB, cmd, (byte)payload.Length };
            frame.AddRange(payload);
            int sum = 0;
            for (int i = 1; i < frame.Count; i++)
                sum += frame[i];
            frame.AddRange(new byte[] { (byte)sum, 0x0D, 0x0A });
            if (id != null)
            {
                frame.AddRange(new byte[] { 0x7E, 0x7E });
                frame.AddRange(id);
                frame.Add(0x00);
            }
            return frame.ToArray();
        }

        /// <summary>
        /// Reads request frames until the other side closes, and answers each. Bytes outside a
        /// frame, such as the keep-alive 7E, are skipped.
        /// </summary>
        private static void Serve(NetworkStream stream)
        {
            List<byte> buffer = new List<byte>();
            byte[] chunk = new byte[4096];
            int read;
            while ((read = stream.Read(chunk, 0, chunk.Length)) > 0)
            {
                for (int i = 0; i < read; i++)
                    buffer.Add(chunk[i]);
                while (true)
                {
                    int start = buffer.IndexOf(0xBB);
                    if (start < 0)
                    {
                        buffer.Clear();
                        break;
                    }
                    buffer.RemoveRange(0, start);
                    if (buffer.Count < 3 || buffer.Count < buffer[2] + 6)
                        break;
                    int length = buffer[2] + 6;
                    if (buffer[length - 2] != 0x0D || buffer[length - 1] != 0x0A)
                    {
                        buffer.RemoveAt(0);
                        continue;
                    }
                    byte cmd = buffer[1];
                    buffer.RemoveRange(0, length);
                    List<byte[]> frames;
                    if (!replies.TryGetValue(cmd, out frames))
                    {
                        Console.WriteLine("request " + cmd.ToString("X2") + ": no reply listed");
                        continue;
                    }
                    Console.WriteLine("request " + cmd.ToString("X2") + ": " + frames.Count + " reply frame(s)");
                    foreach (byte[] frame in frames)
                        stream.Write(frame, 0, frame.Length);
                }
            }
            Console.WriteLine("connection closed");
        }
    }
}

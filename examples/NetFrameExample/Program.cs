/*
 * A console driver for Reader, where the notice handler keeps the first Connected state and sets
 * arrived, which releases Main to send its requests to that one reader. Fixed sleeps pace each
 * step.
 */
using System;
using System.Net;
using System.Threading;
using NetFrame.Net.TCP.Sock.Asynchronous;

namespace NetFrameExample
{
    /// <summary>
    /// Starts a Reader's server on the port given, waits for a reader to dial in, asks it for its
    /// firmware version, runs an inventory for two seconds and prints every line and notice.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port;
            // Exit code 2 means bad arguments, 1 means no reader within 60 seconds, and 0 means a
            // finished run.
            if (args.Length != 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: NetFrameExample PORT");
                return 2;
            }
            Reader reader = new Reader();
            AsyncSocketState connected = null;
            ManualResetEvent arrived = new ManualResetEvent(false);
            reader.cmd.ShowEPC_Event += (sender, e) => Console.WriteLine("line: " + e.CommandRespond);
            reader.cmd.ReaderNotice_Event += (sender, e) =>
            {
                Console.WriteLine("notice: " + e.Notice + " " + e.State.ip_addr + ":" + e.State.port + " " + e.State.dev);
                // Only the first Connected notice is kept, so any later reader is printed but
                // never queried.
                if (e.Notice == NoticeType.Connected && connected == null)
                {
                    connected = e.State;
                    arrived.Set();
                }
            };

            reader.ServerStart(IPAddress.Loopback, port);
            Console.WriteLine("waiting for a reader on 127.0.0.1:" + port);
            if (!arrived.WaitOne(TimeSpan.FromSeconds(60)))
            {
                Console.Error.WriteLine("no reader connected");
                reader.ServerClose();
                return 1;
            }
            reader.GetFirmVersion(connected);
            // Main never waits on a reply itself; the pauses only leave time for ShowEPC_Event
            // lines to print before the next request.
            Thread.Sleep(500);
            reader.StartMultiEPC(connected);
            Thread.Sleep(2000);
            reader.StopMultiEPC(connected);
            Thread.Sleep(500);
            reader.ServerClose();
            return 0;
        }
    }
}

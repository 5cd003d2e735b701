/*
 * Shows the length-prefixed form end to end: the hex dump printed first starts with the size
 * varint, and the last line checks that parsing gives a message equal to the one built.
 */
using System;
using System.IO;
using System.Text;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Rpc.Messages;

namespace RpcHeaderExample
{
    /// <summary>
    /// Builds a response header, writes it delimited to a stream, parses it back and prints it.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            RpcResponseHeader header = RpcResponseHeader.CreateBuilder()
                .SetVersion(2)
                .SetContentLength(128)
                .SetMessageId(ByteString.CopyFrom(Encoding.ASCII.GetBytes("call-1")))
                .SetSuccess(true)
                .Build();

            MemoryStream stream = new MemoryStream();
            header.WriteDelimitedTo(stream);
            Console.WriteLine("written: " + BitConverter.ToString(stream.ToArray()));

            // Writing leaves the position after the last byte, so it must return to 0 before
            // ParseDelimitedFrom can read the size prefix first.
            stream.Position = 0;
            RpcResponseHeader parsed = RpcResponseHeader.ParseDelimitedFrom(stream);
            Console.Write(parsed);
            Console.WriteLine("equal: " + parsed.Equals(header));
        }
    }
}

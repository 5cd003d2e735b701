// Stand-in for the protocol-buffers "lite" runtime, which no registry here serves.
// It holds only what RpcResponseHeader.cs calls, and speaks the real wire format.
using System;
using System.IO;

namespace Google.ProtocolBuffers
{
    /// <summary>
    /// Marker handed through parsing. No extension is ever registered, so it is never consulted.
    /// </summary>
    public sealed class ExtensionRegistry
    {
        private static readonly ExtensionRegistry empty = new ExtensionRegistry();
        private ExtensionRegistry() { }
        public static ExtensionRegistry Empty
        {
            get { return empty; }
        }
    }

    public sealed class InvalidProtocolBufferException : IOException
    {
        internal InvalidProtocolBufferException(string message) : base(message) { }

        public static InvalidProtocolBufferException InvalidTag()
        {
            return new InvalidProtocolBufferException("Protocol message contained an invalid tag (zero).");
        }

        internal static InvalidProtocolBufferException Truncated()
        {
            return new InvalidProtocolBufferException("The input ended in the middle of a field, or a length was wrong.");
        }
    }

    public sealed class UninitializedMessageException : Exception
    {
        internal UninitializedMessageException() : base("Message is missing required fields.") { }
    }

    public static class WireFormat
    {
        public const int WireTypeVarint = 0;
        public const int WireTypeFixed64 = 1;
        public const int WireTypeLengthDelimited = 2;
        public const int WireTypeStartGroup = 3;
        public const int WireTypeEndGroup = 4;
        public const int WireTypeFixed32 = 5;

        public static bool IsEndGroupTag(uint tag)
        {
            return (tag & 7) == WireTypeEndGroup;
        }

        internal static uint MakeTag(int fieldNumber, int wireType)
        {
            return (uint)(fieldNumber << 3) | (uint)wireType;
        }
    }

    public static class ThrowHelper
    {
        public static void ThrowIfNull(object value, string name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}

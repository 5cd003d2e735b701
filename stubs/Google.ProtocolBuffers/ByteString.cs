// Stand-in for the protocol-buffers "lite" runtime: an immutable run of bytes.
using System;
using System.Text;

namespace Google.ProtocolBuffers
{
    public sealed class ByteString : IEquatable<ByteString>
    {
        private static readonly ByteString empty = new ByteString(new byte[0]);
        private readonly byte[] bytes;

        /// <summary>
        /// Takes ownership of the array: callers pass a copy or an array nobody else holds.
        /// </summary>
        internal ByteString(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public static ByteString Empty
        {
            get { return empty; }
        }

        public int Length
        {
            get { return bytes.Length; }
        }

        public byte this[int index]
        {
            get { return bytes[index]; }
        }

        public static ByteString CopyFrom(byte[] bytes)
        {
            return CopyFrom(bytes, 0, bytes.Length);
        }

        public static ByteString CopyFrom(byte[] bytes, int offset, int count)
        {
            byte[] copy = new byte[count];
            Buffer.BlockCopy(bytes, offset, copy, 0, count);
            return new ByteString(copy);
        }

        public byte[] ToByteArray()
        {
            return (byte[])bytes.Clone();
        }

        internal byte[] Bytes
        {
            get { return bytes; }
        }

        internal ByteString Concat(ByteString other)
        {
            if (other.Length == 0) return this;
            if (Length == 0) return other;
            byte[] joined = new byte[Length + other.Length];
            Buffer.BlockCopy(bytes, 0, joined, 0, Length);
            Buffer.BlockCopy(other.bytes, 0, joined, Length, other.Length);
            return new ByteString(joined);
        }

        public bool Equals(ByteString other)
        {
            if (other == null || other.bytes.Length != bytes.Length) return false;
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] != other.bytes[i]) return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ByteString);
        }

        public override int GetHashCode()
        {
            int hash = 23;
            foreach (byte b in bytes)
            {
                hash = hash * 31 + b;
            }
            return hash;
        }

        /// <summary>
        /// The text form used in printed messages: printable ASCII as is, anything else as an octal escape.
        /// </summary>
        internal string ToEscapedString()
        {
            StringBuilder text = new StringBuilder();
            foreach (byte b in bytes)
            {
                if (b >= 0x20 && b < 0x7F && b != '"' && b != '\\')
                {
                    text.Append((char)b);
                }
                else
                {
                    text.Append('\\').Append(Convert.ToString(b, 8).PadLeft(3, '0'));
                }
            }
            return text.ToString();
        }
    }
}

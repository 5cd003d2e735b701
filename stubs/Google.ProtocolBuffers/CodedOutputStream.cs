// Stand-in for the protocol-buffers "lite" runtime: the binary writer and the size rules that match it.
using System.IO;

namespace Google.ProtocolBuffers
{
    public interface ICodedOutputStream
    {
        void WriteInt32(int fieldNumber, string fieldName, int value);
        void WriteBytes(int fieldNumber, string fieldName, ByteString value);
        void WriteBool(int fieldNumber, string fieldName, bool value);
        void WriteMessage(int fieldNumber, string fieldName, IMessageLite value);
        /// <summary>
        /// Writes bytes that are already encoded fields, such as the unknown fields a message kept.
        /// </summary>
        void WriteRawBytes(ByteString value);
    }

    /// <summary>
    /// Writes the binary wire format to a stream. Field names are for text writers and are ignored here.
    /// </summary>
    public sealed class CodedOutputStream : ICodedOutputStream
    {
        private readonly Stream output;

        private CodedOutputStream(Stream output)
        {
            this.output = output;
        }

        public static CodedOutputStream CreateInstance(Stream output)
        {
            return new CodedOutputStream(output);
        }

        public void Flush()
        {
            // Every write in this stub goes straight to the stream, so there is nothing to flush;
            // the library's CodedOutputStream buffers its output and needs Flush before the stream
            // holds the bytes.
            output.Flush();
        }

        public void WriteInt32(int fieldNumber, string fieldName, int value)
        {
            WriteRawVarint32(WireFormat.MakeTag(fieldNumber, WireFormat.WireTypeVarint));
            // A negative int32 is sign-extended to 64 bits, so it always takes ten bytes.
            WriteRawVarint64((ulong)(long)value);
        }

        public void WriteBytes(int fieldNumber, string fieldName, ByteString value)
        {
            WriteRawVarint32(WireFormat.MakeTag(fieldNumber, WireFormat.WireTypeLengthDelimited));
            WriteRawVarint32((uint)value.Length);
            WriteRawBytes(value);
        }

        public void WriteBool(int fieldNumber, string fieldName, bool value)
        {
            WriteRawVarint32(WireFormat.MakeTag(fieldNumber, WireFormat.WireTypeVarint));
            output.WriteByte(value ? (byte)1 : (byte)0);
        }

        public void WriteMessage(int fieldNumber, string fieldName, IMessageLite value)
        {
            WriteRawVarint32(WireFormat.MakeTag(fieldNumber, WireFormat.WireTypeLengthDelimited));
            WriteRawVarint32((uint)value.SerializedSize);
            value.WriteTo(this);
        }

        public void WriteRawBytes(ByteString value)
        {
            output.Write(value.Bytes, 0, value.Length);
        }

        public void WriteRawVarint32(uint value)
        {
            WriteRawVarint64(value);
        }

        private void WriteRawVarint64(ulong value)
        {
            while (value > 0x7F)
            {
                output.WriteByte((byte)((value & 0x7F) | 0x80));
                value >>= 7;
            }
            output.WriteByte((byte)value);
        }

        public static int ComputeInt32Size(int fieldNumber, int value)
        {
            return ComputeTagSize(fieldNumber) + (value >= 0 ? ComputeRawVarint32Size((uint)value) : 10);
        }

        public static int ComputeBytesSize(int fieldNumber, ByteString value)
        {
            return ComputeTagSize(fieldNumber) + ComputeRawVarint32Size((uint)value.Length) + value.Length;
        }

        public static int ComputeBoolSize(int fieldNumber, bool value)
        {
            return ComputeTagSize(fieldNumber) + 1;
        }

        public static int ComputeMessageSize(int fieldNumber, IMessageLite value)
        {
            int size = value.SerializedSize;
            return ComputeTagSize(fieldNumber) + ComputeRawVarint32Size((uint)size) + size;
        }

        public static int ComputeRawVarint32Size(uint value)
        {
            int size = 1;
            while (value > 0x7F)
            {
                value >>= 7;
                size++;
            }
            return size;
        }

        private static int ComputeTagSize(int fieldNumber)
        {
            return ComputeRawVarint32Size(WireFormat.MakeTag(fieldNumber, 0));
        }
    }
}

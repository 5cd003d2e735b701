// Stand-in for the protocol-buffers "lite" runtime: the binary reader, with limits for nested messages.
using System.IO;

namespace Google.ProtocolBuffers
{
    public interface ICodedInputStream
    {
        /// <summary>
        /// False at the end of the input, or at the end of the nested message being read.
        /// </summary>
        bool ReadTag(out uint fieldTag, out string fieldName);
        bool ReadInt32(ref int value);
        bool ReadBytes(ref ByteString value);
        bool ReadBool(ref bool value);
        void ReadMessage(IBuilderLite builder, ExtensionRegistry extensionRegistry);
        /// <summary>
        /// Skips the field whose tag was just read and returns its bytes, tag included; null for an end-group tag.
        /// </summary>
        ByteString ReadUnknownField(uint tag);
    }

    public sealed class CodedInputStream : ICodedInputStream
    {
        private const int RecursionLimit = 64;
        private readonly byte[] buffer;
        private int position;
        private int limit;
        private int depth;
        private uint lastTag;

        private CodedInputStream(byte[] buffer)
        {
            this.buffer = buffer;
            limit = buffer.Length;
        }

        public static CodedInputStream CreateInstance(byte[] buffer)
        {
            return new CodedInputStream(buffer);
        }

        /// <summary>
        /// Reads the stream to its end.
        /// </summary>
        public static CodedInputStream CreateInstance(Stream input)
        {
            // This stub copies everything left in the stream before parsing starts, unlike the
            // library's CodedInputStream, which reads from the stream in chunks as it parses.
            MemoryStream copy = new MemoryStream();
            input.CopyTo(copy);
            return new CodedInputStream(copy.ToArray());
        }

        /// <summary>
        /// A message must end at its limit, not at an end-group tag that nothing opened.
        /// </summary>
        public void CheckLastTagWas(uint value)
        {
            if (lastTag != value)
            {
                throw new InvalidProtocolBufferException("Protocol message end-group tag did not match expected tag.");
            }
        }

        public bool ReadTag(out uint fieldTag, out string fieldName)
        {
            fieldName = null;
            if (position >= limit)
            {
                fieldTag = lastTag = 0;
                return false;
            }
            ulong tag = ReadRawVarint64();
            if (tag > uint.MaxValue)
            {
                throw InvalidProtocolBufferException.InvalidTag();
            }
            // A tag of zero is accepted here, whereas the library's ReadTag throws InvalidTag for
            // it.
            fieldTag = lastTag = (uint)tag;
            return true;
        }

        public bool ReadInt32(ref int value)
        {
            value = (int)ReadRawVarint64();
            return true;
        }

        public bool ReadBytes(ref ByteString value)
        {
            int size = ReadLength();
            value = ByteString.CopyFrom(buffer, position, size);
            position += size;
            return true;
        }

        public bool ReadBool(ref bool value)
        {
            value = ReadRawVarint64() != 0;
            return true;
        }

        public void ReadMessage(IBuilderLite builder, ExtensionRegistry extensionRegistry)
        {
            int size = ReadLength();
            if (depth >= RecursionLimit)
            {
                throw new InvalidProtocolBufferException("Protocol message had too many levels of nesting.");
            }
            int oldLimit = limit;
            limit = position + size;
            depth++;
            builder.MergeFrom(this, extensionRegistry);
            CheckLastTagWas(0);
            depth--;
            limit = oldLimit;
        }

        public ByteString ReadUnknownField(uint tag)
        {
            int start = position;
            if (!SkipField(tag))
            {
                return null;
            }
            MemoryStream raw = new MemoryStream();
            CodedOutputStream.CreateInstance(raw).WriteRawVarint32(tag);
            raw.Write(buffer, start, position - start);
            return new ByteString(raw.ToArray());
        }

        private bool SkipField(uint tag)
        {
            switch ((int)(tag & 7))
            {
                case WireFormat.WireTypeVarint:
                    ReadRawVarint64();
                    return true;
                case WireFormat.WireTypeFixed64:
                    Skip(8);
                    return true;
                case WireFormat.WireTypeLengthDelimited:
                    Skip(ReadLength());
                    return true;
                case WireFormat.WireTypeStartGroup:
                    uint inner;
                    string name;
                    while (ReadTag(out inner, out name) && SkipField(inner))
                    {
                    }
                    // The group must close with the end-group tag of its own field number.
                    CheckLastTagWas((tag & ~7u) | WireFormat.WireTypeEndGroup);
                    return true;
                case WireFormat.WireTypeEndGroup:
                    return false;
                case WireFormat.WireTypeFixed32:
                    Skip(4);
                    return true;
                default:
                    throw new InvalidProtocolBufferException("Protocol message tag had invalid wire type.");
            }
        }

        private void Skip(int count)
        {
            if (count > limit - position)
            {
                position = limit;
                throw InvalidProtocolBufferException.Truncated();
            }
            position += count;
        }

        private int ReadLength()
        {
            ulong size = ReadRawVarint64();
            if (size > (ulong)(limit - position))
            {
                throw InvalidProtocolBufferException.Truncated();
            }
            return (int)size;
        }

        private ulong ReadRawVarint64()
        {
            ulong result = 0;
            for (int shift = 0; shift < 70; shift += 7)
            {
                if (position >= limit)
                {
                    throw InvalidProtocolBufferException.Truncated();
                }
                byte b = buffer[position++];
                result |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return result;
                }
            }
            throw new InvalidProtocolBufferException("CodedInputStream encountered a malformed varint.");
        }
    }
}

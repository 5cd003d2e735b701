// Stand-in for the protocol-buffers "lite" runtime: the message and builder bases that RpcResponseHeader.cs
// derives from. No extension is ever registered, so fields a message does not declare are kept as unknown
// fields: parsed, compared, merged and written back as the bytes that arrived.
using System;
using System.IO;

namespace Google.ProtocolBuffers
{
    public interface IMessageLite
    {
        bool IsInitialized { get; }
        int SerializedSize { get; }
        void WriteTo(ICodedOutputStream output);
        void PrintTo(TextWriter writer);
    }

    public interface IBuilderLite
    {
        void MergeFrom(ICodedInputStream input, ExtensionRegistry extensionRegistry);
    }

    public abstract class ExtendableMessageLite<TMessage, TBuilder> : IMessageLite
        where TMessage : ExtendableMessageLite<TMessage, TBuilder>
        where TBuilder : ExtendableBuilderLite<TMessage, TBuilder>
    {
        internal ByteString unknownFields = ByteString.Empty;

        public abstract TMessage DefaultInstanceForType { get; }
        protected abstract TMessage ThisMessage { get; }
        public abstract bool IsInitialized { get; }
        public abstract int SerializedSize { get; }
        public abstract void WriteTo(ICodedOutputStream output);
        public abstract TBuilder ToBuilder();
        public abstract TBuilder CreateBuilderForType();

        protected bool ExtensionsAreInitialized
        {
            // Always true in this stub. The library checks that every extension set on the message
            // has its required fields.
            get { return true; }
        }

        protected int ExtensionsSerializedSize
        {
            // Gives the length of the kept unknown bytes, where the library gives the encoded size
            // of the message's extension fields.
            get { return unknownFields.Length; }
        }

        protected ExtensionWriter CreateExtensionWriter(ExtendableMessageLite<TMessage, TBuilder> message)
        {
            return new ExtensionWriter(message.unknownFields);
        }

        protected sealed class ExtensionWriter
        {
            private readonly ByteString fields;

            internal ExtensionWriter(ByteString fields)
            {
                this.fields = fields;
            }

            /// <summary>
            /// Unknown fields carry field numbers below any end a message passes, so all are written.
            /// </summary>
            public void WriteUntil(int end, ICodedOutputStream output)
            {
                // The end argument is ignored here. The library writes only the extensions
                // numbered below end at each call.
                output.WriteRawBytes(fields);
            }
        }

        public override bool Equals(object obj)
        {
            ExtendableMessageLite<TMessage, TBuilder> other = obj as ExtendableMessageLite<TMessage, TBuilder>;
            return other != null && other.GetType() == GetType() && unknownFields.Equals(other.unknownFields);
        }

        public override int GetHashCode()
        {
            return unknownFields.GetHashCode();
        }

        public virtual void PrintTo(TextWriter writer)
        {
        }

        protected static void PrintField(string name, bool hasValue, object value, TextWriter writer)
        {
            if (!hasValue)
            {
                return;
            }
            IMessageLite message = value as IMessageLite;
            ByteString bytes = value as ByteString;
            if (message != null)
            {
                writer.WriteLine(name + " {");
                message.PrintTo(writer);
                writer.WriteLine("}");
            }
            else if (bytes != null)
            {
                writer.WriteLine(name + ": \"" + bytes.ToEscapedString() + "\"");
            }
            else if (value is bool)
            {
                writer.WriteLine(name + ": " + ((bool)value ? "true" : "false"));
            }
            else
            {
                writer.WriteLine(name + ": " + value);
            }
        }

        public override string ToString()
        {
            StringWriter text = new StringWriter();
            PrintTo(text);
            return text.ToString();
        }

        public byte[] ToByteArray()
        {
            MemoryStream output = new MemoryStream();
            WriteTo(output);
            return output.ToArray();
        }

        public ByteString ToByteString()
        {
            return new ByteString(ToByteArray());
        }

        public void WriteTo(Stream output)
        {
            WriteTo(CodedOutputStream.CreateInstance(output));
        }

        /// <summary>
        /// Writes the size as a varint, then the message, so that several can follow each other in one stream.
        /// </summary>
        public void WriteDelimitedTo(Stream output)
        {
            CodedOutputStream coded = CodedOutputStream.CreateInstance(output);
            coded.WriteRawVarint32((uint)SerializedSize);
            WriteTo(coded);
        }
    }

    public abstract class ExtendableBuilderLite<TMessage, TBuilder> : IBuilderLite
        where TMessage : ExtendableMessageLite<TMessage, TBuilder>
        where TBuilder : ExtendableBuilderLite<TMessage, TBuilder>
    {
        protected abstract TBuilder ThisBuilder { get; }
        public abstract bool IsInitialized { get; }
        protected abstract TMessage MessageBeingBuilt { get; }
        public abstract TBuilder Clear();
        public abstract TBuilder Clone();
        public abstract TMessage DefaultInstanceForType { get; }
        public abstract TMessage BuildPartial();
        public abstract TBuilder MergeFrom(TMessage other);
        public abstract TBuilder MergeFrom(ICodedInputStream input, ExtensionRegistry extensionRegistry);

        public virtual TBuilder MergeFrom(ICodedInputStream input)
        {
            return MergeFrom(input, ExtensionRegistry.Empty);
        }

        /// <summary>
        /// A lite message has no descriptor to merge a message of another type by.
        /// </summary>
        public virtual TBuilder MergeFrom(IMessageLite other)
        {
            throw new ArgumentException("Cannot merge a message of type " + other.GetType() + " into " + typeof(TMessage) + ".");
        }

        void IBuilderLite.MergeFrom(ICodedInputStream input, ExtensionRegistry extensionRegistry)
        {
            MergeFrom(input, extensionRegistry);
        }

        protected void MergeExtensionFields(ExtendableMessageLite<TMessage, TBuilder> other)
        {
            TMessage result = MessageBeingBuilt;
            // Appends the other message's unknown bytes after this message's own, where the
            // library merges the extension field sets.
            result.unknownFields = result.unknownFields.Concat(other.unknownFields);
        }

        /// <summary>
        /// Keeps the field as an unknown field. False for an end-group tag, which has no field to keep.
        /// </summary>
        protected bool ParseUnknownField(ICodedInputStream input, ExtensionRegistry extensionRegistry, uint tag, string fieldName)
        {
            // The library's lite builder skips a field that no registered extension claims and
            // keeps none of its bytes. This stub keeps them instead.
            ByteString field = input.ReadUnknownField(tag);
            if (field == null)
            {
                return false;
            }
            TMessage result = MessageBeingBuilt;
            result.unknownFields = result.unknownFields.Concat(field);
            return true;
        }

        public TBuilder MergeFrom(ByteString data)
        {
            return MergeFrom(data.Bytes, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(ByteString data, ExtensionRegistry extensionRegistry)
        {
            return MergeFrom(data.Bytes, extensionRegistry);
        }

        public TBuilder MergeFrom(byte[] data)
        {
            return MergeFrom(data, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(byte[] data, ExtensionRegistry extensionRegistry)
        {
            return MergeWhole(CodedInputStream.CreateInstance(data), extensionRegistry);
        }

        public TBuilder MergeFrom(Stream input)
        {
            return MergeFrom(input, ExtensionRegistry.Empty);
        }

        public TBuilder MergeFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            return MergeWhole(CodedInputStream.CreateInstance(input), extensionRegistry);
        }

        private TBuilder MergeWhole(CodedInputStream input, ExtensionRegistry extensionRegistry)
        {
            MergeFrom(input, extensionRegistry);
            input.CheckLastTagWas(0);
            return ThisBuilder;
        }

        public TBuilder MergeDelimitedFrom(Stream input)
        {
            return MergeDelimitedFrom(input, ExtensionRegistry.Empty);
        }

        /// <summary>
        /// Reads the varint size a byte at a time, then exactly that many bytes, so the stream is left at
        /// the next message.
        /// </summary>
        public TBuilder MergeDelimitedFrom(Stream input, ExtensionRegistry extensionRegistry)
        {
            ulong size = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = input.ReadByte();
                if (b < 0 || shift >= 35)
                {
                    throw InvalidProtocolBufferException.Truncated();
                }
                size |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    break;
                }
            }
            byte[] data = new byte[size];
            int read = 0;
            while (read < data.Length)
            {
                int count = input.Read(data, read, data.Length - read);
                if (count <= 0)
                {
                    throw InvalidProtocolBufferException.Truncated();
                }
                read += count;
            }
            return MergeFrom(data, extensionRegistry);
        }

        public TMessage BuildParsed()
        {
            if (!IsInitialized)
            {
                throw new InvalidProtocolBufferException("Message is missing required fields.");
            }
            return BuildPartial();
        }

        public TMessage Build()
        {
            if (!IsInitialized)
            {
                throw new UninitializedMessageException();
            }
            return BuildPartial();
        }
    }
}

using pb = global::Google.ProtocolBuffers;

namespace Google.ProtocolBuffers.Rpc.Messages
{
    /// <summary>
    /// The file class of the RPC messages. No descriptor is kept for lite messages.
    /// </summary>
    public static class CSharpRpcMessagesLite
    {
        public static object Descriptor
        {
            get { return null; }
        }
    }

    /// <summary>
    /// The call context of an RPC response. Its schema is not in this repository, so it declares no
    /// fields: what a peer sends in it is kept as unknown fields, compared, merged and written back as is.
    /// </summary>
    public sealed class RpcCallContext : pb::ExtendableMessageLite<RpcCallContext, RpcCallContext.Builder>
    {
        private static readonly RpcCallContext defaultInstance = new RpcCallContext();
        private RpcCallContext() { }

        public static RpcCallContext DefaultInstance
        {
            get { return defaultInstance; }
        }

        public override RpcCallContext DefaultInstanceForType
        {
            get { return defaultInstance; }
        }

        protected override RpcCallContext ThisMessage
        {
            get { return this; }
        }

        public override bool IsInitialized
        {
            get { return ExtensionsAreInitialized; }
        }

        public override int SerializedSize
        {
            get { return ExtensionsSerializedSize; }
        }

        public override void WriteTo(pb::ICodedOutputStream output)
        {
            CreateExtensionWriter(this).WriteUntil(536870912, output);
        }

        public override bool Equals(object obj)
        {
            return obj is RpcCallContext && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public static Builder CreateBuilder(RpcCallContext prototype) { return new Builder().MergeFrom(prototype); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }

        public sealed class Builder : pb::ExtendableBuilderLite<RpcCallContext, Builder>
        {
            private RpcCallContext result = new RpcCallContext();

            protected override Builder ThisBuilder
            {
                get { return this; }
            }

            public override bool IsInitialized
            {
                get { return result.IsInitialized; }
            }

            protected override RpcCallContext MessageBeingBuilt
            {
                get { return result; }
            }

            public override RpcCallContext DefaultInstanceForType
            {
                get { return defaultInstance; }
            }

            public override Builder Clear()
            {
                result = new RpcCallContext();
                return this;
            }

            public override Builder Clone()
            {
                return new Builder().MergeFrom(result);
            }

            /// <summary>
            /// The built message is handed out, and the builder goes on with a copy of it.
            /// </summary>
            public override RpcCallContext BuildPartial()
            {
                RpcCallContext built = result;
                result = new RpcCallContext();
                MergeExtensionFields(built);
                return built;
            }

            public override Builder MergeFrom(RpcCallContext other)
            {
                MergeExtensionFields(other);
                return this;
            }

            public override Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry)
            {
                uint tag;
                string field_name;
                while (input.ReadTag(out tag, out field_name))
                {
                    if (tag == 0)
                    {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    if (!ParseUnknownField(input, extensionRegistry, tag, field_name))
                    {
                        // An end-group tag ends this message when it is read as a group.
                        return this;
                    }
                }
                return this;
            }
        }
    }

    /// <summary>
    /// The exception carried by a failed RPC response. Its schema is not in this repository, so it declares
    /// no fields: what a peer sends in it is kept as unknown fields, compared, merged and written back as is.
    /// </summary>
    public sealed class RpcExceptionInfo : pb::ExtendableMessageLite<RpcExceptionInfo, RpcExceptionInfo.Builder>
    {
        private static readonly RpcExceptionInfo defaultInstance = new RpcExceptionInfo();
        private RpcExceptionInfo() { }

        public static RpcExceptionInfo DefaultInstance
        {
            get { return defaultInstance; }
        }

        public override RpcExceptionInfo DefaultInstanceForType
        {
            get { return defaultInstance; }
        }

        protected override RpcExceptionInfo ThisMessage
        {
            get { return this; }
        }

        public override bool IsInitialized
        {
            get { return ExtensionsAreInitialized; }
        }

        public override int SerializedSize
        {
            get { return ExtensionsSerializedSize; }
        }

        public override void WriteTo(pb::ICodedOutputStream output)
        {
            CreateExtensionWriter(this).WriteUntil(536870912, output);
        }

        public override bool Equals(object obj)
        {
            return obj is RpcExceptionInfo && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Builder CreateBuilder() { return new Builder(); }
        public static Builder CreateBuilder(RpcExceptionInfo prototype) { return new Builder().MergeFrom(prototype); }
        public override Builder ToBuilder() { return CreateBuilder(this); }
        public override Builder CreateBuilderForType() { return new Builder(); }

        public sealed class Builder : pb::ExtendableBuilderLite<RpcExceptionInfo, Builder>
        {
            private RpcExceptionInfo result = new RpcExceptionInfo();

            protected override Builder ThisBuilder
            {
                get { return this; }
            }

            public override bool IsInitialized
            {
                get { return result.IsInitialized; }
            }

            protected override RpcExceptionInfo MessageBeingBuilt
            {
                get { return result; }
            }

            public override RpcExceptionInfo DefaultInstanceForType
            {
                get { return defaultInstance; }
            }

            public override Builder Clear()
            {
                result = new RpcExceptionInfo();
                return this;
            }

            public override Builder Clone()
            {
                return new Builder().MergeFrom(result);
            }

            /// <summary>
            /// The built message is handed out, and the builder goes on with a copy of it.
            /// </summary>
            public override RpcExceptionInfo BuildPartial()
            {
                RpcExceptionInfo built = result;
                result = new RpcExceptionInfo();
                MergeExtensionFields(built);
                return built;
            }

            public override Builder MergeFrom(RpcExceptionInfo other)
            {
                MergeExtensionFields(other);
                return this;
            }

            public override Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry)
            {
                uint tag;
                string field_name;
                while (input.ReadTag(out tag, out field_name))
                {
                    if (tag == 0)
                    {
                        throw pb::InvalidProtocolBufferException.InvalidTag();
                    }
                    if (!ParseUnknownField(input, extensionRegistry, tag, field_name))
                    {
                        // An end-group tag ends this message when it is read as a group.
                        return this;
                    }
                }
                return this;
            }
        }
    }
}

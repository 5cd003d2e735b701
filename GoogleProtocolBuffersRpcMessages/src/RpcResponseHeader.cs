/*
 * Defines an immutable protocol-buffers lite message that carries an RPC response header (version,
 * content length, call context, message id, success flag, exception info and extension fields),
 * together with its mutable Builder. The Builder works copy-on-write: it starts out pointing at a
 * shared instance, and PrepareBuilder swaps in a private copy before the first change.
 * BuildPartial then freezes that copy and hands it out. The static ParseFrom overloads create a
 * builder, feed it to the tag-dispatching MergeFrom(ICodedInputStream) and finish with
 * BuildParsed. WriteTo and SerializedSize emit only the fields whose has-flag is set, in
 * field-number order, followed by extensions.
 */
using pb = global::Google.ProtocolBuffers;

namespace Google.ProtocolBuffers.Rpc.Messages {

  #region Messages

    [global::System.Diagnostics.DebuggerNonUserCode()]
  public sealed class RpcResponseHeader : pb::ExtendableMessageLite<RpcResponseHeader, RpcResponseHeader.Builder> {
    private RpcResponseHeader() { }
    /// <summary>
    /// Shared empty instance returned by DefaultInstance. MakeReadOnly returns the object
    /// unchanged, so this instance holds the field initializers: version 1, success true, an empty
    /// message id and null sub-messages, which the property getters turn into default instances.
    /// </summary>
    private static readonly RpcResponseHeader defaultInstance = new RpcResponseHeader().MakeReadOnly();
    /// <summary>
    /// The names are sorted ordinally so MergeFrom can BinarySearch them, and the tag at each index
    /// belongs to the name at the same index. Each tag is field number times 8 plus wire type:
    /// call_context is field 5, length-delimited (2), giving 42; version is field 1, varint (0),
    /// giving 8. A new field must be inserted into both arrays at the same sorted position.
    /// </summary>
    private static readonly string[] _rpcResponseHeaderFieldNames = new string[] { "call_context", "content_length", "exception", "message_id", "success", "version" };
    private static readonly uint[] _rpcResponseHeaderFieldTags = new uint[] { 42, 32, 66, 50, 56, 8 };
    
    /// <summary>
    /// Reading the descriptor property forces the CSharpRpcMessagesLite type initializer to run
    /// before this type is used; the comparison result is discarded.
    /// </summary>
    static RpcResponseHeader() {
      object.ReferenceEquals(global::Google.ProtocolBuffers.Rpc.Messages.CSharpRpcMessagesLite.Descriptor, null);
    }
    
    public static RpcResponseHeader DefaultInstance {
      get { return defaultInstance; }
    }
    
    public override RpcResponseHeader DefaultInstanceForType {
      get { return DefaultInstance; }
    }
    
    protected override RpcResponseHeader ThisMessage {
      get { return this; }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public sealed class Builder : pb::ExtendableBuilderLite<RpcResponseHeader, Builder> {
      /// <summary>
      /// When true, result may be shared (the default instance, a prototype or an already built
      /// message), so it must be copied before any write.
      /// </summary>
      private bool resultIsReadOnly;
      private RpcResponseHeader result;
      protected override Builder ThisBuilder {
        get { return this; }
      }
      /// <summary>
      /// No allocation happens here; the shared default is copied only on the first change.
      /// </summary>
      public Builder() {
        result = RpcResponseHeader.DefaultInstance;
        resultIsReadOnly = true;
      }
      /// <summary>
      /// cloneFrom is shared, not copied, until PrepareBuilder runs.
      /// </summary>
      internal Builder(RpcResponseHeader cloneFrom) {
        result = cloneFrom;
        resultIsReadOnly = true;
      }
      
      /// <summary>
      /// The flag must be cleared before MergeFrom(original), because that MergeFrom calls
      /// PrepareBuilder itself and would otherwise recurse without end. The copy takes only the
      /// fields that have their has-flag set, plus extensions.
      /// </summary>
      private RpcResponseHeader PrepareBuilder() {
        if (resultIsReadOnly) {
          RpcResponseHeader original = result;
          result = new RpcResponseHeader();
          resultIsReadOnly = false;
          MergeFrom(original);
        }
        return result;
      }
      
      /// <summary>
      /// Reads the current result directly, so checking does not trigger a copy.
      /// </summary>
      public override bool IsInitialized {
        get { return result.IsInitialized; }
      }
      
      /// <summary>
      /// Any base-class access through this property forces the builder onto its private writable
      /// copy.
      /// </summary>
      protected override RpcResponseHeader MessageBeingBuilt {
        get { return PrepareBuilder(); }
      }
      
      /// <summary>
      /// Returns to the shared default, so a message already handed out by BuildPartial is left
      /// untouched.
      /// </summary>
      public override Builder Clear() {
        result = RpcResponseHeader.DefaultInstance;
        resultIsReadOnly = true;
        return this;
      }
      /// <summary>
      /// A read-only result can be shared by both builders because neither will write to it. A
      /// writable result is still being changed by this builder, so its fields are copied into a
      /// fresh builder instead.
      /// </summary>
      public override Builder Clone() {
        if (resultIsReadOnly) {
          return new Builder(result);
        } else {
          return new Builder().MergeFrom(result);
        }
      }
      
      public override RpcResponseHeader DefaultInstanceForType {
        get { return global::Google.ProtocolBuffers.Rpc.Messages.RpcResponseHeader.DefaultInstance; }
      }
      
      /// <summary>
      /// Freezes result by setting the flag, so later setters on this builder copy first and never
      /// change the returned message. IsInitialized is not checked here.
      /// </summary>
      public override RpcResponseHeader BuildPartial() {
        if (resultIsReadOnly) {
          return result;
        }
        resultIsReadOnly = true;
        return result.MakeReadOnly();
      }
      
      
      /// <summary>
      /// RpcResponseHeader values take the typed field-by-field merge; any other message type goes
      /// to the base implementation.
      /// </summary>
      public override Builder MergeFrom(pb::IMessageLite other) {
        if (other is RpcResponseHeader) {
          return MergeFrom((RpcResponseHeader) other);
        } else {
          base.MergeFrom(other);
          return this;
        }
      }
      
      /// <summary>
      /// The early return compares references only, so another empty instance still takes the full
      /// path, with no effect. Scalar fields set in other overwrite this builder's values,
      /// sub-messages are merged recursively, and fields unset in other are left as they are.
      /// </summary>
      public override Builder MergeFrom(RpcResponseHeader other) {
        if (other == global::Google.ProtocolBuffers.Rpc.Messages.RpcResponseHeader.DefaultInstance) return this;
        PrepareBuilder();
        if (other.HasVersion) {
          Version = other.Version;
        }
        if (other.HasContentLength) {
          ContentLength = other.ContentLength;
        }
        if (other.HasCallContext) {
          MergeCallContext(other.CallContext);
        }
        if (other.HasMessageId) {
          MessageId = other.MessageId;
        }
        if (other.HasSuccess) {
          Success = other.Success;
        }
        if (other.HasException) {
          MergeException(other.Exception);
        }
        this.MergeExtensionFields(other);
        return this;
      }
      

      /// <summary>
      /// No extensions are registered for this overload.
      /// </summary>
      public override Builder MergeFrom(pb::ICodedInputStream input) {
        return MergeFrom(input, pb::ExtensionRegistry.Empty);
      }

      
      /// <summary>
      /// Reads tags until ReadTag reports end of input. PrepareBuilder runs first because the cases
      /// below write straight into result's fields and bypass the setters. A scalar that occurs
      /// more than once keeps its last value, while repeated sub-messages are merged together.
      /// </summary>
      public override Builder MergeFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
        PrepareBuilder();
        
        uint tag;
        string field_name;
        while (input.ReadTag(out tag, out field_name)) {
          // Streams that report a field by name give tag 0 with that name. For example,
          // "message_id" is found at index 3 and maps to tag 50, the bytes case. A name missing
          // from the table is passed on as an unknown field.
          if(tag == 0 && field_name != null) {
            int field_ordinal = global::System.Array.BinarySearch(_rpcResponseHeaderFieldNames, field_name, global::System.StringComparer.Ordinal);
            if(field_ordinal >= 0)
              tag = _rpcResponseHeaderFieldTags[field_ordinal];
            else {
              ParseUnknownField(input, extensionRegistry, tag, field_name);
              continue;
            }
          }
          switch (tag) {
            // Tag 0 without a name is never valid on the wire.
            case 0: {
              throw pb::InvalidProtocolBufferException.InvalidTag();
            }
            default: {
              // An end-group tag ends this message early, so it can be read as a group nested in
              // an outer message; the remaining unknown tags are handed to ParseUnknownField.
              if (pb::WireFormat.IsEndGroupTag(tag)) {
                return this;
              }
              ParseUnknownField(input, extensionRegistry, tag, field_name);
              break;
            }
            case 8: {
              // ReadInt32 fills the field by ref, and its return value becomes the has-flag.
              result.hasVersion = input.ReadInt32(ref result.version_);
              break;
            }
            case 32: {
              result.hasContentLength = input.ReadInt32(ref result.contentLength_);
              break;
            }
            case 42: {
              // The sub-builder is seeded with any existing call context, so a second occurrence
              // of field 5 is merged onto the first instead of replacing it.
              global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext.Builder subBuilder = global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext.CreateBuilder();
              if (result.hasCallContext) {
                subBuilder.MergeFrom(CallContext);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              // Goes through SetCallContext, which null-checks the value and sets hasCallContext.
              CallContext = subBuilder.BuildPartial();
              break;
            }
            case 50: {
              result.hasMessageId = input.ReadBytes(ref result.messageId_);
              break;
            }
            case 56: {
              result.hasSuccess = input.ReadBool(ref result.success_);
              break;
            }
            case 66: {
              // Same seeding as for call context: repeated exception entries are merged together.
              global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo.Builder subBuilder = global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo.CreateBuilder();
              if (result.hasException) {
                subBuilder.MergeFrom(Exception);
              }
              input.ReadMessage(subBuilder, extensionRegistry);
              Exception = subBuilder.BuildPartial();
              break;
            }
          }
        }
        
        return this;
      }
      
      
      #region Properties
      public bool HasVersion {
        get { return result.hasVersion; }
      }
      public int Version {
        get { return result.Version; }
        set { SetVersion(value); }
      }
      public Builder SetVersion(int value) {
        PrepareBuilder();
        result.hasVersion = true;
        result.version_ = value;
        return this;
      }
      /// <summary>
      /// Resets to 1, the field's declared default, not to 0. After clearing, Version reads 1 while
      /// HasVersion is false.
      /// </summary>
      public Builder ClearVersion() {
        PrepareBuilder();
        result.hasVersion = false;
        result.version_ = 1;
        return this;
      }
      
      public bool HasContentLength {
        get { return result.hasContentLength; }
      }
      public int ContentLength {
        get { return result.ContentLength; }
        set { SetContentLength(value); }
      }
      public Builder SetContentLength(int value) {
        PrepareBuilder();
        result.hasContentLength = true;
        result.contentLength_ = value;
        return this;
      }
      public Builder ClearContentLength() {
        PrepareBuilder();
        result.hasContentLength = false;
        result.contentLength_ = 0;
        return this;
      }
      
      public bool HasCallContext {
        get { return result.hasCallContext; }
      }
      public global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext CallContext {
        get { return result.CallContext; }
        set { SetCallContext(value); }
      }
      /// <summary>
      /// Null is rejected; use ClearCallContext to remove the field.
      /// </summary>
      public Builder SetCallContext(global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasCallContext = true;
        result.callContext_ = value;
        return this;
      }
      /// <summary>
      /// The sub-builder is built at the time of this call.
      /// </summary>
      public Builder SetCallContext(global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.hasCallContext = true;
        result.callContext_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// When an existing, non-default value is present, the two are combined through a builder
      /// seeded from the current value, and value's set fields win. When the field is unset or
      /// holds the default instance, value is stored as it is.
      /// </summary>
      public Builder MergeCallContext(global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        if (result.hasCallContext &&
            result.callContext_ != global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext.DefaultInstance) {
          result.callContext_ = global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext.CreateBuilder(result.callContext_).MergeFrom(value).BuildPartial();
        } else {
          result.callContext_ = value;
        }
        result.hasCallContext = true;
        return this;
      }
      /// <summary>
      /// Stores null; the CallContext getter still returns the default instance, so HasCallContext
      /// is the only way to tell absent from empty.
      /// </summary>
      public Builder ClearCallContext() {
        PrepareBuilder();
        result.hasCallContext = false;
        result.callContext_ = null;
        return this;
      }
      
      public bool HasMessageId {
        get { return result.hasMessageId; }
      }
      public pb::ByteString MessageId {
        get { return result.MessageId; }
        set { SetMessageId(value); }
      }
      public Builder SetMessageId(pb::ByteString value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasMessageId = true;
        result.messageId_ = value;
        return this;
      }
      /// <summary>
      /// Resets to ByteString.Empty rather than null, so the MessageId getter never yields null.
      /// </summary>
      public Builder ClearMessageId() {
        PrepareBuilder();
        result.hasMessageId = false;
        result.messageId_ = pb::ByteString.Empty;
        return this;
      }
      
      public bool HasSuccess {
        get { return result.hasSuccess; }
      }
      public bool Success {
        get { return result.Success; }
        set { SetSuccess(value); }
      }
      public Builder SetSuccess(bool value) {
        PrepareBuilder();
        result.hasSuccess = true;
        result.success_ = value;
        return this;
      }
      /// <summary>
      /// Resets to true, matching the field default, so a header without a success field reads as
      /// successful.
      /// </summary>
      public Builder ClearSuccess() {
        PrepareBuilder();
        result.hasSuccess = false;
        result.success_ = true;
        return this;
      }
      
      public bool HasException {
        get { return result.hasException; }
      }
      public global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo Exception {
        get { return result.Exception; }
        set { SetException(value); }
      }
      public Builder SetException(global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        result.hasException = true;
        result.exception_ = value;
        return this;
      }
      /// <summary>
      /// The sub-builder is built at the time of this call.
      /// </summary>
      public Builder SetException(global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo.Builder builderForValue) {
        pb::ThrowHelper.ThrowIfNull(builderForValue, "builderForValue");
        PrepareBuilder();
        result.hasException = true;
        result.exception_ = builderForValue.Build();
        return this;
      }
      /// <summary>
      /// Merges the same way as MergeCallContext: an existing non-default value is combined with
      /// value, and an unset or default one is replaced.
      /// </summary>
      public Builder MergeException(global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo value) {
        pb::ThrowHelper.ThrowIfNull(value, "value");
        PrepareBuilder();
        if (result.hasException &&
            result.exception_ != global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo.DefaultInstance) {
          result.exception_ = global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo.CreateBuilder(result.exception_).MergeFrom(value).BuildPartial();
        } else {
          result.exception_ = value;
        }
        result.hasException = true;
        return this;
      }
      /// <summary>
      /// Stores null; the Exception getter substitutes the default instance.
      /// </summary>
      public Builder ClearException() {
        PrepareBuilder();
        result.hasException = false;
        result.exception_ = null;
        return this;
      }
      #endregion
      
      
    }
    
    /// <summary>
    /// The field numbers below match the tags in the name table; for example, message id is field
    /// 6, bytes, giving 6*8+2 = 50.
    /// </summary>
    public const int VersionFieldNumber = 1;
    private bool hasVersion;
    /// <summary>
    /// The default version is 1, which ClearVersion restores.
    /// </summary>
    private int version_ = 1;
    
    public const int ContentLengthFieldNumber = 4;
    private bool hasContentLength;
    private int contentLength_;
    
    public const int CallContextFieldNumber = 5;
    private bool hasCallContext;
    private global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext callContext_;
    
    public const int MessageIdFieldNumber = 6;
    private bool hasMessageId;
    private pb::ByteString messageId_ = pb::ByteString.Empty;
    
    public const int SuccessFieldNumber = 7;
    private bool hasSuccess;
    /// <summary>
    /// Success defaults to true, which ClearSuccess restores.
    /// </summary>
    private bool success_ = true;
    
    public const int ExceptionFieldNumber = 8;
    private bool hasException;
    private global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo exception_;
    
    #region Properties
    public bool HasVersion {
      get { return hasVersion; }
    }
    public int Version {
      get { return version_; }
    }
    
    public bool HasContentLength {
      get { return hasContentLength; }
    }
    public int ContentLength {
      get { return contentLength_; }
    }
    
    public bool HasCallContext {
      get { return hasCallContext; }
    }
    public global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext CallContext {
      // callContext_ is null when never set or after clearing; callers get the default instance
      // instead of null.
      get { return callContext_ ?? global::Google.ProtocolBuffers.Rpc.Messages.RpcCallContext.DefaultInstance; }
    }
    
    public bool HasMessageId {
      get { return hasMessageId; }
    }
    public pb::ByteString MessageId {
      get { return messageId_; }
    }
    
    public bool HasSuccess {
      get { return hasSuccess; }
    }
    public bool Success {
      get { return success_; }
    }
    
    public bool HasException {
      get { return hasException; }
    }
    public global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo Exception {
      // exception_ may be null; the default instance is returned in its place.
      get { return exception_ ?? global::Google.ProtocolBuffers.Rpc.Messages.RpcExceptionInfo.DefaultInstance; }
    }
    #endregion
    
    #region General methods
    /// <summary>
    /// There are no required fields, so only the extensions decide this.
    /// </summary>
    public override bool IsInitialized {
      get {
        if (!ExtensionsAreInitialized) return false;
        return true;
      }
    }
    
    /// <summary>
    /// Field names are looked up by index in the sorted table: version is index 5 and
    /// content_length is index 1. The 536870912 limit is 2^29, one more than the largest field
    /// number, so every extension is written.
    /// </summary>
    public override void WriteTo(pb::ICodedOutputStream output) {
      int size = SerializedSize;
      string[] field_names = _rpcResponseHeaderFieldNames;
      ExtensionWriter extensionWriter = CreateExtensionWriter(this);
      if (hasVersion) {
        output.WriteInt32(1, field_names[5], Version);
      }
      if (hasContentLength) {
        output.WriteInt32(4, field_names[1], ContentLength);
      }
      if (hasCallContext) {
        output.WriteMessage(5, field_names[0], CallContext);
      }
      if (hasMessageId) {
        output.WriteBytes(6, field_names[3], MessageId);
      }
      if (hasSuccess) {
        output.WriteBool(7, field_names[4], Success);
      }
      if (hasException) {
        output.WriteMessage(8, field_names[2], Exception);
      }
      extensionWriter.WriteUntil(536870912, output);
    }
    
    /// <summary>
    /// -1 means not yet computed. Once set, the cached size is reused on every call, which relies
    /// on the fields not changing after the first computation.
    /// </summary>
    private int memoizedSerializedSize = -1;
    /// <summary>
    /// For example, a header with only version 1 set takes 2 bytes: one for tag 8 and one for the
    /// varint 1, plus any extension size.
    /// </summary>
    public override int SerializedSize {
      get {
        int size = memoizedSerializedSize;
        if (size != -1) return size;
        
        size = 0;
        if (hasVersion) {
          size += pb::CodedOutputStream.ComputeInt32Size(1, Version);
        }
        if (hasContentLength) {
          size += pb::CodedOutputStream.ComputeInt32Size(4, ContentLength);
        }
        if (hasCallContext) {
          size += pb::CodedOutputStream.ComputeMessageSize(5, CallContext);
        }
        if (hasMessageId) {
          size += pb::CodedOutputStream.ComputeBytesSize(6, MessageId);
        }
        if (hasSuccess) {
          size += pb::CodedOutputStream.ComputeBoolSize(7, Success);
        }
        if (hasException) {
          size += pb::CodedOutputStream.ComputeMessageSize(8, Exception);
        }
        size += ExtensionsSerializedSize;
        memoizedSerializedSize = size;
        return size;
      }
    }
    /// <summary>
    /// XORs the type hash with the hash of each set field and with the base hash; unset fields
    /// contribute nothing, which keeps this consistent with Equals.
    /// </summary>
    public override int GetHashCode() {
      int hash = GetType().GetHashCode();
      if (hasVersion) hash ^= version_.GetHashCode();
      if (hasContentLength) hash ^= contentLength_.GetHashCode();
      if (hasCallContext) hash ^= callContext_.GetHashCode();
      if (hasMessageId) hash ^= messageId_.GetHashCode();
      if (hasSuccess) hash ^= success_.GetHashCode();
      if (hasException) hash ^= exception_.GetHashCode();
      hash ^= base.GetHashCode();
      return hash;
    }
    
    /// <summary>
    /// A field matches only when both has-flags agree and, if set, both values are equal. A field
    /// explicitly set to its default value is therefore not equal to an unset one.
    /// </summary>
    public override bool Equals(object obj) {
      RpcResponseHeader other = obj as RpcResponseHeader;
      if (other == null) return false;
      if (hasVersion != other.hasVersion || (hasVersion && !version_.Equals(other.version_))) return false;
      if (hasContentLength != other.hasContentLength || (hasContentLength && !contentLength_.Equals(other.contentLength_))) return false;
      if (hasCallContext != other.hasCallContext || (hasCallContext && !callContext_.Equals(other.callContext_))) return false;
      if (hasMessageId != other.hasMessageId || (hasMessageId && !messageId_.Equals(other.messageId_))) return false;
      if (hasSuccess != other.hasSuccess || (hasSuccess && !success_.Equals(other.success_))) return false;
      if (hasException != other.hasException || (hasException && !exception_.Equals(other.exception_))) return false;
      if (!base.Equals(other)) return false;
      return true;
    }
    
    /// <summary>
    /// Each field is printed under its wire name, passing its has-flag along, before the base class
    /// prints the remaining content.
    /// </summary>
    public override void PrintTo(global::System.IO.TextWriter writer) {
      PrintField("version", hasVersion, version_, writer);
      PrintField("content_length", hasContentLength, contentLength_, writer);
      PrintField("call_context", hasCallContext, callContext_, writer);
      PrintField("message_id", hasMessageId, messageId_, writer);
      PrintField("success", hasSuccess, success_, writer);
      PrintField("exception", hasException, exception_, writer);
      base.PrintTo(writer);
    }
    #endregion
    
    #region MessageLite methods
    
    
    /// <summary>
    /// Every overload builds a fresh builder, merges the input and finishes with BuildParsed.
    /// </summary>
    public static RpcResponseHeader ParseFrom(pb::ByteString data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(pb::ByteString data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(byte[] data) {
      return CreateBuilder().MergeFrom(data).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(byte[] data, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(data, extensionRegistry).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Reads a length prefix first, then exactly that many bytes as one message, so several
    /// messages can follow one another in a stream.
    /// </summary>
    public static RpcResponseHeader ParseDelimitedFrom(global::System.IO.Stream input) {
      return CreateBuilder().MergeDelimitedFrom(input).BuildParsed();
    }
    public static RpcResponseHeader ParseDelimitedFrom(global::System.IO.Stream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeDelimitedFrom(input, extensionRegistry).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(pb::ICodedInputStream input) {
      return CreateBuilder().MergeFrom(input).BuildParsed();
    }
    public static RpcResponseHeader ParseFrom(pb::ICodedInputStream input, pb::ExtensionRegistry extensionRegistry) {
      return CreateBuilder().MergeFrom(input, extensionRegistry).BuildParsed();
    }
    /// <summary>
    /// Returns the same object; immutability comes from the builder's resultIsReadOnly flag, not
    /// from anything done here.
    /// </summary>
    private RpcResponseHeader MakeReadOnly() {
      return this;
    }
    
    public static Builder CreateBuilder() { return new Builder(); }
    /// <summary>
    /// The new builder shares this instance and copies it only on its first change.
    /// </summary>
    public override Builder ToBuilder() { return CreateBuilder(this); }
    public override Builder CreateBuilderForType() { return new Builder(); }
    
    public static Builder CreateBuilder(RpcResponseHeader prototype) {
      return new Builder(prototype);
    }
    #endregion
  }
  
  #endregion
}

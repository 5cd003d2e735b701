/*
 * Pins the generated RpcResponseHeader to exact wire bytes and behaviour: one test encodes,
 * parses, delimits, merges and prints a fully set message, and the others cover declared defaults,
 * presence in equality, merging of nested messages, rejection of malformed input and the round
 * trip of unknown fields. Each test builds or parses its own messages, so they share no state.
 */
using System.IO;
using Google.ProtocolBuffers;
using Google.ProtocolBuffers.Rpc.Messages;
using Xunit;

namespace GoogleProtocolBuffersRpcMessages.Tests
{
    public class RpcResponseHeaderTests
    {
        /// <summary>
        /// Sets every field, with a negative version to force the ten-byte varint and a message id
        /// holding a zero byte to force an octal escape when printed; both nested messages are
        /// empty, so each encodes with length 0.
        /// </summary>
        private static RpcResponseHeader Full()
        {
            return RpcResponseHeader.CreateBuilder()
                .SetVersion(-5)
                .SetContentLength(300)
                .SetCallContext(RpcCallContext.DefaultInstance)
                .SetMessageId(ByteString.CopyFrom(new byte[] { 0x41, 0x00, 0x42 }))
                .SetSuccess(false)
                .SetException(RpcExceptionInfo.CreateBuilder())
                .Build();
        }

        [Fact]
        public void BuildWriteParseMergeCompareAndPrint()
        {
            RpcResponseHeader header = Full();
            byte[] bytes = header.ToByteArray();
            // Traced per field: 08 is field 1 as a varint, and -5 sign-extended gives FB, eight FF
            // and 01; 20 is field 4, with 300 as AC 02 (300 & 0x7F = 0x2C plus the continuation
            // bit, then 300 >> 7 = 2); 2A and 42 are fields 5 and 8 with length 0; 32 is field 6
            // with length 3; 38 00 is field 7, false.
            Assert.Equal(new byte[] {
                0x08, 0xFB, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x01,
                0x20, 0xAC, 0x02, 0x2A, 0x00, 0x32, 0x03, 0x41, 0x00, 0x42, 0x38, 0x00, 0x42, 0x00 }, bytes);
            // Eleven bytes for the version plus fourteen for the rest make 25, and
            // WriteDelimitedTo uses SerializedSize as the prefix, so the two must agree.
            Assert.Equal(bytes.Length, header.SerializedSize);

            RpcResponseHeader parsed = RpcResponseHeader.ParseFrom(bytes);
            Assert.Equal(header, parsed);
            Assert.Equal(header.GetHashCode(), parsed.GetHashCode());
            Assert.Equal(-5, parsed.Version);

            MemoryStream stream = new MemoryStream();
            header.WriteDelimitedTo(stream);
            // Only field 4 is set, so this message is 20 07, preceded by the size prefix 02.
            RpcResponseHeader second = RpcResponseHeader.CreateBuilder().SetContentLength(7).Build();
            second.WriteDelimitedTo(stream);
            stream.Position = 0;
            Assert.Equal(header, RpcResponseHeader.ParseDelimitedFrom(stream));
            Assert.Equal(second, RpcResponseHeader.ParseDelimitedFrom(stream));

            // Fields set in the second message replace those in the first, and fields it leaves
            // unset keep their values; the last assertion shows that building from ToBuilder
            // leaves the original header unchanged.
            RpcResponseHeader merged = header.ToBuilder().MergeFrom(second).Build();
            Assert.Equal(7, merged.ContentLength);
            Assert.Equal(-5, merged.Version);
            Assert.NotEqual(header, merged);
            Assert.Equal(300, header.ContentLength);

            // Fields print in field-number order, empty nested messages print as an opening and a
            // closing brace, and the zero byte prints as the three-digit octal escape 000 after a
            // backslash; Replace makes the check independent of the platform's line ending.
            Assert.Equal("version: -5\ncontent_length: 300\ncall_context {\n}\nmessage_id: \"A\\000B\"\nsuccess: false\nexception {\n}\n",
                header.ToString().Replace("\r\n", "\n"));
        }

        [Fact]
        public void UnsetFieldsReadTheirDeclaredDefaults()
        {
            // An empty input is a valid message with no field present, yet the getters still
            // return the declared defaults: 1 for the version and true for success.
            RpcResponseHeader empty = RpcResponseHeader.ParseFrom(new byte[0]);
            Assert.False(empty.HasVersion);
            Assert.Equal(1, empty.Version);
            Assert.False(empty.HasSuccess);
            Assert.True(empty.Success);
            RpcResponseHeader cleared = Full().ToBuilder().ClearVersion().ClearSuccess().Build();
            Assert.Equal(1, cleared.Version);
            Assert.True(cleared.Success);
            Assert.Empty(RpcResponseHeader.DefaultInstance.ToByteArray());
        }

        [Fact]
        public void EqualsCountsPresenceAsWellAsValue()
        {
            // Setting the version to its default value still marks it present, so this message
            // differs from the default instance even though both report 1; the bytes 08 01 parse
            // to the same present field.
            RpcResponseHeader explicitOne = RpcResponseHeader.CreateBuilder().SetVersion(1).Build();
            Assert.Equal(1, RpcResponseHeader.DefaultInstance.Version);
            Assert.NotEqual(RpcResponseHeader.DefaultInstance, explicitOne);
            Assert.Equal(explicitOne, RpcResponseHeader.ParseFrom(new byte[] { 0x08, 0x01 }));
        }

        [Fact]
        public void NestedMessagesAreMergedRatherThanReplaced()
        {
            // Field 5 twice: the call context's own (unknown) fields from both occurrences are kept.
            RpcResponseHeader twice = RpcResponseHeader.ParseFrom(new byte[] { 0x2A, 0x02, 0x08, 0x01, 0x2A, 0x02, 0x10, 0x02 });
            // Each occurrence carries two bytes, so the merged nested message holds 08 01 10 02
            // and its length becomes 04.
            Assert.Equal(new byte[] { 0x2A, 0x04, 0x08, 0x01, 0x10, 0x02 }, twice.ToByteArray());

            RpcResponseHeader first = RpcResponseHeader.ParseFrom(new byte[] { 0x42, 0x02, 0x08, 0x01 });
            RpcResponseHeader other = RpcResponseHeader.ParseFrom(new byte[] { 0x42, 0x02, 0x10, 0x02 });
            RpcResponseHeader merged = first.ToBuilder().MergeFrom(other).Build();
            Assert.Equal(new byte[] { 0x42, 0x04, 0x08, 0x01, 0x10, 0x02 }, merged.ToByteArray());
            Assert.Equal(new byte[] { 0x42, 0x02, 0x08, 0x01 }, first.ToByteArray());
        }

        [Fact]
        public void MalformedInputIsRejected()
        {
            // A lone 00 reads as tag 0, that is field number 0, which parsing rejects.
            Assert.Throws<InvalidProtocolBufferException>(() => RpcResponseHeader.ParseFrom(new byte[] { 0x00 }));
            // Truncated: a message id of length 5 with 1 byte.
            Assert.Throws<InvalidProtocolBufferException>(() => RpcResponseHeader.ParseFrom(new byte[] { 0x32, 0x05, 0x41 }));
            // A nested message that runs past its own length.
            Assert.Throws<InvalidProtocolBufferException>(() => RpcResponseHeader.ParseFrom(new byte[] { 0x2A, 0x01, 0x08, 0x01 }));
            // An end-group tag that no group opened.
            Assert.Throws<InvalidProtocolBufferException>(() => RpcResponseHeader.ParseFrom(new byte[] { 0x0C }));
        }

        [Fact]
        public void UnknownFieldsAreSkippedAndKept()
        {
            // Field 3 as a varint, field 9 as a group holding a fixed32, then known fields.
            byte[] bytes = { 0x18, 0x96, 0x01, 0x4B, 0x0D, 0x01, 0x02, 0x03, 0x04, 0x4C, 0x08, 0x05, 0x38, 0x00 };
            RpcResponseHeader parsed = RpcResponseHeader.ParseFrom(bytes);
            Assert.Equal(5, parsed.Version);
            Assert.False(parsed.Success);
            // 18 96 01 is field 3 holding 150 (0x16 plus 1 << 7); 4B and 4C open and close group 9
            // around 0D, which is field 1 as a fixed32 with four bytes. The known fields are
            // written first, then the unknown ones in the order they arrived, so every byte is
            // kept even though the order changes.
            Assert.Equal(new byte[] { 0x08, 0x05, 0x38, 0x00, 0x18, 0x96, 0x01, 0x4B, 0x0D, 0x01, 0x02, 0x03, 0x04, 0x4C },
                parsed.ToByteArray());
        }
    }
}

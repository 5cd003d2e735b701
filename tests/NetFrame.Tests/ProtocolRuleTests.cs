/*
 * Drives Command.CommandParsing directly with hand-built byte chunks and a serial-typed
 * AsyncSocketState, checking which lines reach the ShowEPC event that ReaderHarness records.
 * Frames come from FakeDevice.Frame and MachineFrame, and Slice cuts them so a frame can arrive in
 * pieces. Within a test the same state object is passed to every call, because a split frame is
 * completed across those calls. The last two tests need no connection: they check PackSelector's
 * framing and the Conversion helpers against worked values.
 */
using System.Collections.Generic;
using NetFrame.Net.TCP.Sock.Asynchronous;
using Xunit;

namespace NetFrame.Tests
{
    /// <summary>
    /// The splitting and framing rules, fed the way a transport feeds Command.CommandParsing.
    /// </summary>
    public class ProtocolRuleTests
    {
        /// <summary>
        /// Builds the state for a serial connection with the given device mode; -1 is used below
        /// for a type that is not yet known.
        /// </summary>
        private static AsyncSocketState Connection(int devMode)
        {
            AsyncSocketState state = new AsyncSocketState("COM3");
            state.types = connect.com;
            state.dev_mode = devMode;
            return state;
        }

        /// <summary>
        /// Copies from index from up to but not including index to, so Slice(frame, 2, 7) yields
        /// five bytes.
        /// </summary>
        private static byte[] Slice(byte[] data, int from, int to)
        {
            byte[] part = new byte[to - from];
            System.Array.Copy(data, from, part, 0, part.Length);
            return part;
        }

        [Fact]
        public void AFrameSplitAcrossChunksIsParsedOnceWhole()
        {
            using (ReaderHarness h = new ReaderHarness())
            {
                AsyncSocketState state = Connection(DevTypes.Module);
                // Frame(0x8B, 1, 2, 3) is BB 8B 03 01 02 03 94 0D 0A, nine bytes with checksum
                // 0x8B+3+1+2+3 = 0x94. The first two chunks end before CR LF, so no line may
                // appear until the last two bytes arrive.
                byte[] frame = FakeDevice.Frame(0x8B, 1, 2, 3);
                h.Reader.cmd.CommandParsing(Slice(frame, 0, 2), state);
                h.Reader.cmd.CommandParsing(Slice(frame, 2, 7), state);
                Assert.Empty(h.Lines);
                h.Reader.cmd.CommandParsing(Slice(frame, 7, frame.Length), state);
                // The expected line is the device id, the command in hex, 1, then V and the
                // payload bytes joined by dots; a module has no id, so its line starts with a
                // comma.
                Assert.Equal(new[] { ",8B,1,V1.2.3" }, h.Lines);
            }
        }

        [Fact]
        public void FramesInOneChunkAreParsedInOrderAndNoiseIsSkipped()
        {
            using (ReaderHarness h = new ReaderHarness())
            {
                // 7E 00 comes before any BB head and has to be skipped as noise.
                List<byte> chunk = new List<byte> { 0x7E, 0x00 };
                chunk.AddRange(FakeDevice.Frame(0x8A, 4, 5, 6));
                // A 0xBB whose length does not lead to CR LF is data, not a frame.
                chunk.AddRange(new byte[] { 0xBB, 0x01, 0x02, 0x55 });
                // Read as a frame, BB 01 02 would take 55 BB as payload and 8B as checksum, then
                // find 03 01 where CR LF belongs, so the parser must move past it and still find
                // the real frame that starts at that BB.
                chunk.AddRange(FakeDevice.Frame(0x8B, 1, 2, 3));
                h.Reader.cmd.CommandParsing(chunk.ToArray(), Connection(DevTypes.Module));
                Assert.Equal(new[] { ",8A,1,V4.5.6", ",8B,1,V1.2.3" }, h.Lines);
            }
        }

        [Fact]
        public void AMachineFrameKeepsItsTrailerAndGivesTheDeviceId()
        {
            using (ReaderHarness h = new ReaderHarness())
            {
                AsyncSocketState state = Connection(DevTypes.Machine);
                // The machine frame is 16 bytes: the nine-byte module frame, 7E 7E, the id 0A 1B
                // 2C 3D and a zero byte; the first chunk below is exactly the module frame.
                byte[] frame = FakeDevice.MachineFrame(0x8B, 1, 2, 3);
                // Until its trailer is in, a machine frame waits.
                h.Reader.cmd.CommandParsing(Slice(frame, 0, 9), state);
                Assert.Empty(h.Lines);
                // Once the trailer is in, its id bytes appear as hex text in state.dev, the notice
                // "2" is raised, and the line carries the id in front.
                h.Reader.cmd.CommandParsing(Slice(frame, 9, frame.Length), state);
                Assert.Equal("0A1B2C3D", state.dev);
                Assert.Equal(new[] { "2" }, h.Notices);
                Assert.Equal(new[] { "0A1B2C3D,8B,1,V1.2.3" }, h.Lines);

                // A module drops the trailer, and its id stays empty.
                AsyncSocketState module = Connection(DevTypes.Module);
                // All 16 bytes go to a new module state in one chunk, and only one more line may
                // result.
                h.Reader.cmd.CommandParsing(frame, module);
                Assert.Equal("", module.dev);
                Assert.Equal(",8B,1,V1.2.3", h.Lines[1]);
            }
        }

        [Fact]
        public void NothingIsParsedWhileTheTypeIsUnknown()
        {
            using (ReaderHarness h = new ReaderHarness())
            {
                h.Reader.cmd.CommandParsing(FakeDevice.Frame(0x8B, 1, 2, 3), Connection(-1));
                Assert.Empty(h.Lines);
            }
        }

        [Fact]
        public void RepliesThatNoParserTakesGiveNoLine()
        {
            using (ReaderHarness h = new ReaderHarness())
            {
                // A "set" acknowledgement, an unknown code and a 0xFE reply that is not the version.
                byte[] chunk = FakeDevice.Join(FakeDevice.Frame(0x80, 0x01), FakeDevice.Frame(0x7F, 0x01), FakeDevice.Frame(0xFE, 0x00, 0x01), FakeDevice.Frame(0x8B, 1, 2, 3));
                // Only the 0x8B frame, last in the chunk, may give a line; the three replies
                // before it are consumed without output and must not stop the parsing of what
                // follows.
                h.Reader.cmd.CommandParsing(chunk, Connection(DevTypes.Module));
                Assert.Equal(new[] { ",8B,1,V1.2.3" }, h.Lines);
            }
        }

        [Fact]
        public void AFrameTooShortForItsParserGivesItsFailureLine()
        {
            using (ReaderHarness h = new ReaderHarness())
            {
                // A one-byte payload is too short for the 0xAB parser, so the line holds only the
                // command and -2.
                h.Reader.cmd.CommandParsing(FakeDevice.Frame(0xAB, 0x01), Connection(DevTypes.Module));
                Assert.Equal(new[] { ",AB,-2" }, h.Lines);
            }
        }

        [Fact]
        public void PackSelectorChecksumIsTheLowByteOfTheSum()
        {
            Command cmd = new Reader().cmd;
            // With an empty payload the checksum is the command plus length 0, so 0x18.
            Assert.Equal(new byte[] { 0xBB, 0x18, 0x00, 0x18, 0x0D, 0x0A }, cmd.PackSelector(null, new byte[0], 0x18));
            // 0x17 + 2 + 0xF0 + 0x20 = 0x129.
            Assert.Equal(new byte[] { 0xBB, 0x17, 0x02, 0xF0, 0x20, 0x29, 0x0D, 0x0A }, cmd.PackSelector(null, new byte[] { 0xF0, 0x20 }, 0x17));
        }

        [Fact]
        public void ConversionsFollowTheCallersExamples()
        {
            // Two bytes are read high byte first: 0x1036 = 4150.
            Assert.Equal(4150, Conversion.BytesToInt(new byte[] { 0x10, 0x36 }));
            // Four bytes high byte first: 0x00000102 = 258.
            Assert.Equal(258, Conversion.bytesToInt(new byte[] { 0, 0, 0x01, 0x02 }));
            // 70000 = 0x00011170, written high byte first.
            Assert.Equal(new byte[] { 0x00, 0x01, 0x11, 0x70 }, Conversion.intToBytes(70000));
            Assert.Equal("0AFF", Conversion.byteToHexStr(new byte[] { 0x0A, 0xFF }));
            Assert.Equal("", Conversion.byteToHexStr(null));
            Assert.Equal("30-08", Conversion.byteToHexStr_EPC(new byte[] { 0x30, 0x08 }));
            // Each hex digit becomes four bits and a space, so the result keeps a trailing space.
            Assert.Equal("1010 0011 ", Conversion.HexString2BinString("A3"));
            // Spaces between hex pairs are skipped.
            Assert.Equal(new byte[] { 0xA1, 0xB2 }, Conversion.strToToHexByte("A1 B2"));
            Command cmd = new Reader().cmd;
            Assert.Empty(cmd.StrToHexByte(""));
            // Each decimal part becomes one byte.
            Assert.Equal(new byte[] { 192, 168, 1, 10 }, cmd.StrarrayToBytearray("192.168.1.10".Split('.')));
        }
    }
}

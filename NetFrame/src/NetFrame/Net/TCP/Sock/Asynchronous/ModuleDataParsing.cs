/*
 * Turns response frames from a reader connection into comma-separated text lines and hands each
 * line to the Command object's callback. A handler receives the frame buffer, a start offset, a
 * length and the connection state. It starts the line with the connection's dev string and the
 * command byte written in hex, then appends the fields it decodes, usually after ",1". The status
 * text ",-1" is used when a status byte is not 1, and ",-2" is used when decoding throws, mostly
 * from reading past the end of the buffer. DownData reads a sub-type byte and routes the frame to
 * one of the protected handlers.
 */
using System;
using System.Windows.Forms;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// The handlers keep no state between calls apart from the two references set by the
    /// constructor, so each frame is decoded independently of earlier ones.
    /// </summary>
    public class ModuleDataParsing
    {   
        public Reader reader;
        /// <summary>
        /// Receives every text line the handlers build, through SendMsgToCallBackMethod, which each
        /// handler calls once as its last step.
        /// </summary>
        public Command cmd;

        /// <summary>
        /// Only stores the two references. It does not check them, so a null cmd fails later, when
        /// the first handler reaches its final send.
        /// </summary>
        public ModuleDataParsing(Reader reader,Command cmd)
        {
            this.reader = reader;
            this.cmd = cmd;
        }

        /// <summary>
        /// Does no decoding beyond the command byte and always reports status 0. For command byte
        /// 0x05 on connection "R1", the line is "R1,5,0". The catch writes "-2", but it reads the
        /// same index the try already read, so it cannot produce a different result.
        /// </summary>
        public void MODULE_START_INFO(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",0";
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The two timeouts come from absolute indices 5–6 and 7–8, but the command byte and the
        /// two status bytes come from offset+1, offset+3 and offset+4. The two sets line up only
        /// when offset is 0. Each two-byte pair goes to Conversion.BytesToInt, which decides the
        /// byte order.
        /// </summary>
        public void GET_READ_WRITE_TIMEOUT_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                byte[] ReadTimeout = new byte[2] { data[5], data[6] };
                byte[] WriteTimeout = new byte[2] { data[7], data[8] };
                String ReadTimeoutl = Conversion.BytesToInt(ReadTimeout).ToString();
                String WriteTimeoutl = Conversion.BytesToInt(WriteTimeout).ToString();
                // The line has the form dev,command,byte3,byte4,readTimeout,writeTimeout. The
                // three header bytes are padded to two hex digits, so 0x01 appears as "01".
                strlog = readername + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + "," + data[offset + 4].ToString("X2") + "," + ReadTimeoutl + "," + WriteTimeoutl;

            }
            catch (Exception)
            {
                // The fallback uses "X" instead of "X2", so the command byte loses its leading
                // zero here; for example, 0x0A appears as "A".
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// An acknowledgement only: it echoes the command byte and the two bytes at offset+3 and
        /// offset+4, each padded to two hex digits, with no "1" status marker.
        /// </summary>
        public void SET_READ_WRITE_TIMEOUT_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                strlog = readername + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + "," + data[offset + 4].ToString("X2");
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Same layout as the SET acknowledgement, plus one extra field taken from offset+5, also
        /// written as two hex digits.
        /// </summary>
        public void GET_9200_RSSI_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                string TryCount = data[offset + 5].ToString("X2");
                strlog = readername + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + "," + data[offset + 4].ToString("X2") + "," + TryCount;

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Echoes the command byte and the bytes at offset+3 and offset+4 with no extra payload. It
        /// matches SET_READ_WRITE_TIMEOUT_RESPOND field for field.
        /// </summary>
        public void SET_9200_RSSI_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                strlog = readername + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + "," + data[offset + 4].ToString("X2");
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The splitter handlers read absolute indices 1 and 3 and ignore offset and len.
        /// clientstate.dev is read inside the try, so a null clientstate lands in the catch with an
        /// empty dev name instead of escaping the method.
        /// </summary>
        public void FRAME_CMD_SET_SPLITTER_MODE_RSPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                // Byte 3 is written in decimal here, while the fallback writes it as two hex
                // digits and appends ",0". The same byte can therefore appear as "16" on the
                // normal path and as "10" in the fallback.
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString();
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Same decoding as the SET splitter-mode reply: the command byte in hex and byte 3 in
        /// decimal.
        /// </summary>
        public void FRAME_CMD_GET_SPLITTER_MODE_RSPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString();
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Same layout as the other splitter acknowledgements; only the command byte distinguishes
        /// the reply.
        /// </summary>
        public void FRAME_CMD_SET_SPLITTER_TIME_RSPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString();
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Reads a fixed 64 entries. Each entry is 3 bytes: a one-byte id in hex followed by a
        /// 16-bit big-endian value. The entries occupy indices 3 through 194, so a frame shorter
        /// than 195 bytes throws partway through and falls back to the short ",0" line.
        /// </summary>
        public void FRAME_CMD_GET_SPLITTER_TIME_RSPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[1].ToString("X2");

                int i = 3;

                // i walks the buffer: the first entry uses index 3 for the id and indices 4–5 for
                // the value, and the next entry starts at index 6.
                for (int j = 0; j < 64; j++)
                {
                    strlog += "," + data[i].ToString("X");
                    i = i + 1;
                    // Big-endian combine: with bytes 0x01 and 0xF4, the value is (1 << 8) | 244 =
                    // 500.
                    strlog += "," + ((data[i] << 8) | data[i + 1]).ToString();
                    i = i + 2;
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Echoes byte 3 in decimal after the command byte. The layout is identical to the other
        /// splitter SET replies.
        /// </summary>
        public void FRAME_CMD_SET_SPLITTER_POWER_RSPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString();
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Reads 64 one-byte power values at indices 3, 5, 7 … 129, skipping the byte between each
        /// pair. The frame must hold at least 130 bytes, or it drops to the ",0" fallback.
        /// </summary>
        public void FRAME_CMD_GET_SPLITTER_POWER_RSPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[1].ToString("X2");

                int i = 3;
                for (int j = 0; j < 64; j++)
                {
                    strlog += "," + data[i].ToString();
                    // Steps by 2 so that only the first byte of each two-byte slot is reported.
                    i = i + 2;
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X2") + "," + data[3].ToString("X2") + ",0";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Uses absolute indices. Bytes 4–6 are written in unpadded hex, and byte 7 is padded to
        /// two hex digits. For bytes 0x01, 0x02, 0x0A and 0x05, the line ends "1,2,A,05".
        /// </summary>
        public void Get_ModuleVersion_9200(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[1].ToString("X") + ",1," + data[4].ToString("X") + "," + data[5].ToString("X") + "," + data[6].ToString("X") + "," + data[7].ToString("X2");
            }
            catch (Exception)
            {
                // If byte 7 is missing, the fallback still reports bytes 4–6 and leaves the last
                // field empty, but keeps the "1" status.
                strlog = readername + "," + data[1].ToString("X") + ",1," + data[4].ToString("X") + "," + data[5].ToString("X") + "," + data[6].ToString("X") + ",";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Byte 2 holds a length; halving it gives the number of two-byte antenna entries. Each
        /// entry's state and percentage are gathered into separate dash-joined strings.
        /// </summary>
        public void GetAntPercentage(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            string workAntState = "";
            string percent = "";
            try
            {
                readername = clientstate.dev;

                // Integer division: a length of 5 gives 2 entries, and a length of 0 or 1 gives
                // none.
                byte count = (byte)(data[2] / 2);
                // j moves two bytes per entry. Entry 0 reads indices 3 and 4, and entry 1 reads
                // indices 5 and 6.
                for (int i = 0, j = 0; i < count; i++)
                {
                    // Each value is prefixed with "-", so states 1 and 2 with percentages 60 and
                    // 40 give fields "-1-2" and "-60-40", including the leading dash.
                    workAntState += "-" + data[j + 3].ToString();
                    percent += "-" + data[j + 4].ToString();
                    j += 2;
                }

                strlog = readername + "," + data[1].ToString("X") + ",1," + workAntState + "," + percent;

                // No entries means no data, so the line is replaced with the "-2" failure form
                // rather than sent with empty fields.
                if (workAntState == "")
                    strlog = readername + "," + data[1].ToString("X") + ",-2";
            }
            catch (Exception)
            {
                strlog = readername + "," + data[1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The command byte is read at offset+1, but the reported value comes from absolute index 3
        /// and is written in unpadded hex.
        /// </summary>
        public void GetEPCAndTID(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[3].ToString("X");
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Reports absolute byte 4 in decimal. Byte 3 is not checked as a status here.
        /// </summary>
        public void GetRFLinkRespond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[4].ToString();
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Byte offset+3 is a status flag. Only 1 leads to decoding; any other value reports "-1".
        /// </summary>
        public void WorkInterrupted(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[offset + 3] == 1)
                {
                    // Two 16-bit big-endian values follow the status byte. Bytes 0x00 and 0x3C
                    // give 60.
                    String time = ((data[offset + 4] << 8) | data[offset + 5]).ToString();
                    String count = ((data[offset + 6] << 8) | data[offset + 7]).ToString();
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + time + "," + count;
                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Branches on the byte at offset+2 rather than offset+3. Any value other than 1 reports
        /// "-1".
        /// </summary>
        public void SetQt(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            string vender = "";
            try
            {
                if (data[offset + 2] == 1)
                {
                    // The success byte is compared as decimal text, so only the exact value 1
                    // triggers the vendor-text copy.
                    string sucess = data[offset + 3].ToString();
                    if (sucess == "1")
                    {
                        byte[] VersionCode = new byte[data[(offset + 2)] - 1];
                        Array.Copy(data, offset + 4, VersionCode, 0, data[offset + 2] - 1);
                        // Decodes the copied bytes with the platform's default text encoding, so
                        // the result can differ between runtimes and machines.
                        vender = System.Text.Encoding.Default.GetString(VersionCode);
                    }
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + sucess + "," + vender;
                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";

            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Builds a "V" version string from three bytes written in unpadded hex and joined by dots.
        /// Bytes 0x01, 0x02 and 0x0A give "V1.2.A".
        /// </summary>
        public void GetFirmVersion(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                string Interrace = data[offset + 3].ToString("X");
                string softwareMain = data[offset + 4].ToString("X");
                string softwareSub = data[offset + 5].ToString("X");

                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + "V" + Interrace + "." + softwareMain + "." + softwareSub;
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Same format as GetFirmVersion. The first field here is a hardware type code rather than
        /// an interface number.
        /// </summary>
        public void GetHardVersion(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                string hardwareTypeCode = data[offset + 3].ToString("X");
                string softwareMain = data[offset + 4].ToString("X");
                string softwareSub = data[offset + 5].ToString("X");

                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + "V" + hardwareTypeCode + "." + softwareMain + "." + softwareSub;
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// clientstate.dev is read inside the try, so a null clientstate is reported through the
        /// "-2" branch with an empty name.
        /// </summary>
        public void GetTemperature(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = "";
            try
            {
                readername = clientstate.dev;
                if (data[offset + 3] == 1)
                {
                    // Combines two bytes big-endian into a non-negative int; bytes 0xFF and 0x38
                    // give 65336.
                    int TemperatureValue = (data[offset + 4] << 8) | data[offset + 5];
                    short TemperatureValue8;

                    // Casting to short reinterprets the 16 bits as signed, which turns 65336 into
                    // -200, so temperatures below zero come out negative.
                    TemperatureValue8 = (short)((TemperatureValue));

                    // The wire value is in hundredths of a degree: -200 / 100 gives "-2", and 2550
                    // gives "25.5". The number is formatted with the current culture, so the
                    // decimal separator can change.
                    string Temperature = ((double)TemperatureValue8 / 100).ToString();
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + Temperature;
                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        public void GetFrequencyArea(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[offset + 3] == 1)
                {
                    // The status comes from offset+3, but the region code comes from absolute
                    // index 4, written as two hex digits.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[4].ToString("X2");
                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Reports absolute byte 3 in decimal with no status check. The "1" is written
        /// unconditionally.
        /// </summary>
        public void GetCarrierRespond(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[3].ToString();
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Byte offset+3 gives the number of frequency points, and each point is 3 bytes big-endian
        /// starting at offset+4. A count of 0 produces just the header ending in a comma.
        /// </summary>
        public void GetFrequencyPoint(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string readername = clientstate.dev;
            string strlog = "";
            try
            {
                byte TableNum = data[offset + 3];
                string[] Points = new string[TableNum];
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1,";
                for (byte i = 0; i < TableNum; i++)
                {
                    // Point i lives at offset+4+3i through offset+6+3i. Bytes 0x0D, 0xBB and 0xA0
                    // give 851968 + 47872 + 160 = 900000.
                    Points[i] = ((data[offset + 4 + i * 3] << 16) | (data[offset + 5 + i * 3] << 8) | data[offset + 6 + i * 3]).ToString();
                    // Each point is followed by a semicolon rather than a comma, so the whole
                    // table fills a single comma field, for example "900000;902000;".
                    strlog = strlog + Points[i] + ";";
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Unpacks bit fields: offset+4 holds two nibbles, offset+5 contributes only its high
        /// nibble, and offset+6 packs three fields into its upper five bits.
        /// </summary>
        public void GetGen2(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string readername = clientstate.dev;
            string strlog = "";
            try
            {
                string Encode = data[offset + 3].ToString();
                // For byte 0x25, the high nibble gives 2 and the low nibble gives 5.
                string updn = (data[offset + 4] >> 4).ToString();
                string updnper = (data[offset + 4] & 0x0f).ToString();
                string front = (data[offset + 5] >> 4).ToString();
                // For byte 0xB8 (1011 1000), bits 7–6 give 2, bits 5–4 give 3, and bit 3 gives 1.
                // The lowest three bits are not reported.
                string QValue = (data[offset + 6] >> 6).ToString();
                string InventoryTime = ((data[offset + 6] & 0x30) >> 4).ToString();
                string Tagfocus = ((data[offset + 6] & 0x8) >> 3).ToString();
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + Encode + "," + updn + "," + updnper + "," + front + "," + QValue + "," + InventoryTime + "," + Tagfocus;

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Chooses the layout from the length byte at absolute index 2. Any length other than 3, 5,
        /// 9, 17 or 33 leaves strlog empty, and an empty string is still sent to the callback.
        /// </summary>
        public void GetPower(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[2] == 3)
                {
                    // A length of 3 reports offset+3 in hex and then two consecutive bytes in
                    // decimal.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 3].ToString("X2") + "," + data[offset + 4].ToString() + "," + data[offset + 5].ToString();
                }
                else if (data[2] == 5)
                {
                    // From length 5 upward, the length byte itself is echoed, followed by offset+3
                    // and then (length − 1) / 2 values read from every second byte starting at
                    // offset+4. Length 5 gives 2 values, at offset+4 and offset+6.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString("X") + "," + data[offset + 3].ToString() + "," + data[offset + 4].ToString() + "," + data[offset + 6].ToString();
                }
                else if (data[2] == 9)
                {
                    // Length 9 gives 4 values at offsets 4, 6, 8 and 10. The bytes at odd offsets
                    // between them are skipped.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString("X") + "," + data[offset + 3].ToString() + "," + data[offset + 4].ToString() + "," + data[offset + 6].ToString() + "," + data[offset + 8].ToString() + "," + data[offset + 10].ToString();
                }
                else if (data[2] == 17)
                {
                    // Length 17 gives 8 values at even offsets 4 through 18. Here the length byte
                    // is padded to two hex digits ("11").
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString("X2") + "," + data[offset + 3].ToString() + "," + data[offset + 4].ToString() + "," + data[offset + 6].ToString() + "," + data[offset + 8].ToString() + "," + data[offset + 10].ToString() + "," + data[offset + 12].ToString() + "," + data[offset + 14].ToString() + "," + data[offset + 16].ToString() + "," + data[offset + 18].ToString();
                }
                else if (data[2] == 33)
                {
                    // Length 33 gives 16 values at even offsets 4 through 34, with the length
                    // echoed as "21".
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString("X2") + "," + data[offset + 3].ToString() + "," + data[offset + 4].ToString() + "," + data[offset + 6].ToString() + "," + data[offset + 8].ToString() + "," + data[offset + 10].ToString() + "," + data[offset + 12].ToString() + "," + data[offset + 14].ToString() + "," + data[offset + 16].ToString() + "," + data[offset + 18].ToString() + "," + data[offset + 20].ToString() + "," + data[offset + 22].ToString() + "," + data[offset + 24].ToString() + "," + data[offset + 26].ToString() + "," + data[offset + 28].ToString() + "," + data[offset + 30].ToString() + "," + data[offset + 32].ToString() + "," + data[offset + 34].ToString();
                }

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }        

        /// <summary>
        /// Branches on the length byte at offset+2 and echoes it as the first data field. The width
        /// of that echo differs between branches: decimal for 1 and 8, two hex digits for 2.
        /// </summary>
        public void GetWorkAnt(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[offset + 2] == 1)
                {
                    // Length 1 reports a single antenna byte.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString() + "," + data[offset + 3].ToString();
                }
                else if (data[offset + 2] == 2)
                {
                    // Length 2 reports two separate bytes, and the length appears as "02".
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString("X2") + "," + data[offset + 3].ToString() + "," + data[offset + 4].ToString();
                }
                else if (data[offset + 2] == 8)
                {
                    // Length 8 reports the eight bytes from offset+3 through offset+10, one per
                    // field.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString() + "," + data[offset + 3].ToString() + "," + data[offset + 4].ToString() + "," + data[offset + 5].ToString() + "," + data[offset + 6].ToString() + "," + data[offset + 7].ToString() + "," + data[offset + 8].ToString() + "," + data[offset + 9].ToString() + "," + data[offset + 10].ToString();
                }
                else
                {
                    // Any other length is read as one 16-bit big-endian number; bytes 0x01 and
                    // 0x2C give 300.
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 2].ToString() + "," + ((UInt16)(data[offset + 3] << 8 | data[offset + 4])).ToString();
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Requires status 1 at offset+3. The length at offset+2 then decides how many 16-bit
        /// big-endian words follow from offset+4: (length − 1) / 2 of them.
        /// </summary>
        public void GetWorkTimeAndIntervelTime(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[offset + 3] == 1)
                {
                    // Length 7 gives 3 words, from offset+4 through offset+9. A length outside 7,
                    // 11, 19 and 35 with status 1 sends an empty string.
                    if (data[offset + 2] == 7)
                    {
                        string model = (data[offset + 4] << 8 | data[offset + 5]).ToString();
                        string taptptime = (data[offset + 6] << 8 | data[offset + 7]).ToString();
                        string copmetiontime = (data[offset + 8] << 8 | data[offset + 9]).ToString();
                        strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + model + "," + taptptime + "," + copmetiontime;
                    }
                    else if (data[offset + 2] == 11)
                    {
                        string taptptime1 = (data[offset + 4] << 8 | data[offset + 5]).ToString();
                        string taptptime2 = (data[offset + 6] << 8 | data[offset + 7]).ToString();
                        string copmetiontime1 = (data[offset + 8] << 8 | data[offset + 9]).ToString();
                        string copmetiontime2 = (data[offset + 10] << 8 | data[offset + 11]).ToString();
                        string roundtaptp = (data[offset + 12] << 8 | data[offset + 13]).ToString();
                        strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + taptptime1 + "," + taptptime2 + "," + copmetiontime1 + "," + copmetiontime2 + "," + roundtaptp;
                    }
                    else if (data[offset + 2] == 19)
                    {
                        string taptptime1 = (data[offset + 4] << 8 | data[offset + 5]).ToString();
                        string taptptime2 = (data[offset + 6] << 8 | data[offset + 7]).ToString();
                        string taptptime3 = (data[offset + 8] << 8 | data[offset + 9]).ToString();
                        string copmetiontime1 = (data[offset + 10] << 8 | data[offset + 11]).ToString();
                        string copmetiontime2 = (data[offset + 12] << 8 | data[offset + 13]).ToString();
                        string copmetiontime3 = (data[offset + 14] << 8 | data[offset + 15]).ToString();
                        string roundtaptp = (data[offset + 16] << 8 | data[offset + 17]).ToString();
                        string dwelltime = (data[offset + 18] << 8 | data[offset + 19]).ToString();
                        string interalrounds = (data[offset + 20] << 8 | data[offset + 21]).ToString();
                        strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + taptptime1 + "," + taptptime2 + "," + taptptime3 + "," + copmetiontime1 + "," + copmetiontime2 + "," + copmetiontime3 + "," + roundtaptp + "," + dwelltime + "," + interalrounds;
                    }
                    else if (data[offset + 2] == 35)
                    {
                        string taptp1 = (data[offset + 4] << 8 | data[offset + 5]).ToString();
                        string taptp2 = (data[offset + 6] << 8 | data[offset + 7]).ToString();
                        string taptp3 = (data[offset + 8] << 8 | data[offset + 9]).ToString();
                        string taptp4 = (data[offset + 10] << 8 | data[offset + 11]).ToString();
                        string taptp5 = (data[offset + 12] << 8 | data[offset + 13]).ToString();
                        string taptp6 = (data[offset + 14] << 8 | data[offset + 15]).ToString();
                        string taptp7 = (data[offset + 16] << 8 | data[offset + 17]).ToString();
                        string taptp8 = (data[offset + 18] << 8 | data[offset + 19]).ToString();
                        string taptp9 = (data[offset + 20] << 8 | data[offset + 21]).ToString();
                        string taptp10 = (data[offset + 22] << 8 | data[offset + 23]).ToString();
                        string copmtime1 = (data[offset + 24] << 8 | data[offset + 25]).ToString();
                        string copmtime2 = (data[offset + 26] << 8 | data[offset + 27]).ToString();
                        string copmtime3 = (data[offset + 28] << 8 | data[offset + 29]).ToString();
                        string copmtime4 = (data[offset + 30] << 8 | data[offset + 31]).ToString();
                        string copmtime5 = (data[offset + 32] << 8 | data[offset + 33]).ToString();
                        string copmtime6 = (data[offset + 34] << 8 | data[offset + 35]).ToString();
                        string copmtime7 = (data[offset + 36] << 8 | data[offset + 37]).ToString();
                        strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + taptp1 + "," + taptp2 + "," + taptp3 + "," + taptp4 + "," + taptp5 + "," + taptp6 + "," + taptp7 + "," + taptp8 + "," + taptp9 + "," + taptp10 + "," + copmtime1 + "," + copmtime2 + "," + copmtime3 + "," + copmtime4 + "," + copmtime5 + "," + copmtime6 + "," + copmtime7;
                    }
                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The status at offset+3 must be 1. The flag at offset+4 then reports ON only for exactly
        /// 1, and any other value reports OFF.
        /// </summary>
        public void GetFastID(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[offset + 3] == 1)
                {
                    if (data[offset + 4] == 1)
                    {
                        strlog = readername + "," + data[offset + 1].ToString("X") + ",1,ON";
                    }
                    else
                    {
                        strlog = readername + "," + data[offset + 1].ToString("X") + ",1,OFF";
                    }

                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The status comes from offset+3, but the reported value is absolute byte 4, in decimal.
        /// </summary>
        public void GetTagfocus(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                if (data[offset + 3] == 1)
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[4].ToString();
                }
                else
                {
                    strlog = readername + "," + data[offset + 1].ToString("X") + ",-1";
                }

            }
            catch
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Routes on the sub-type byte at offset+3 using the Activetypes constants. A sub-type that
        /// matches no case sends nothing to the callback.
        /// </summary>
        public void DownData(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            switch (data[offset + 3])
            {
                // Five different sub-types share InitParameter, which simply echoes the sub-type
                // byte back in the result.
                case Activetypes.INIT_PARAMETER:
                case Activetypes.START_CARRER_DETECTION:
                case Activetypes.STOP_CARRER_DETECTION:
                case Activetypes.RESTART:
                case Activetypes.SIMPLE_FLITER:
                    InitParameter(data, offset, len, clientstate);
                    break;

                case Activetypes.RSSI_SET:
                    POLICE_RSSI_SET(data, offset, len, clientstate);
                    break;

                case Activetypes.READ_INFO:
                    ReadInfo(data, offset, len, clientstate);
                    break;

                case Activetypes.MODULE_VERSION:
                    ModuleVersion(data, offset, len, clientstate);
                    break;

                case Activetypes.RSSI_GET:
                    POLICE_RSSI_GET(data, offset, len, clientstate);
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Reports the sub-type byte from offset+3 as two hex digits, so the caller can tell which
        /// of the grouped operations was acknowledged.
        /// </summary>
        protected void InitParameter(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 3].ToString("X2");
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The bytes are written out of order: offset+4 first, in unpadded hex, then the sub-type
        /// at offset+3, padded. There is no "1" status marker.
        /// </summary>
        protected void POLICE_RSSI_SET(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + "," + data[offset + 4].ToString("X") + "," + data[offset + 3].ToString("X2");
            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Reads eight one-byte settings from offset+4 through offset+11, after echoing the
        /// sub-type. Only the first of them is written in hex; the rest are written in decimal.
        /// </summary>
        protected void ReadInfo(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string strlog = "";
            string readername = clientstate.dev;
            try
            {
                string wk = data[offset + 4].ToString("X2");
                string AutomaticOverheatingProtectionState = data[offset + 5].ToString();
                string TemperatureThreshold = data[offset + 6].ToString();
                string TemperatureThresholdTime = data[offset + 7].ToString();
                string InterfaceThreshold = data[offset + 8].ToString();
                string InterfaceProtectionTime = data[offset + 9].ToString();
                string BuzzerState = data[offset + 10].ToString();
                string ControlLEDPassword = data[offset + 11].ToString();

                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 3].ToString("X2") + "," + wk + "," + AutomaticOverheatingProtectionState
                    + "," + TemperatureThreshold + "," + TemperatureThresholdTime + "," + InterfaceThreshold + "," + InterfaceProtectionTime + "," + BuzzerState + "," + ControlLEDPassword;

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// The len parameter is overwritten with the length byte minus one, so the caller's value
        /// is ignored.
        /// </summary>
        protected void ModuleVersion(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string readername = clientstate.dev;
            string strlog = "";
            try
            {
                // A length byte of 0 gives -1, which skips the loop and reports an empty version.
                len = data[offset + 2] - 1;
                string wk = "";
                for (int i = 0; i < len; i++)
                {
                    // Decimal values are concatenated with no separator. Bytes 1, 2 and 10 give
                    // "1210", which is indistinguishable from other byte combinations such as 12
                    // and 10.
                    wk += data[offset + 4 + i].ToString();
                }
                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + wk;

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }

        /// <summary>
        /// Echoes the sub-type from offset+3 as two hex digits and the threshold byte from offset+4
        /// in decimal.
        /// </summary>
        protected void POLICE_RSSI_GET(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string readername = clientstate.dev;
            string strlog = "";
            try
            {
                string RSSIThreshold = data[offset + 4].ToString();

                strlog = readername + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 3].ToString("X2") + "," + RSSIThreshold;

            }
            catch (Exception)
            {
                strlog = readername + "," + data[offset + 1].ToString("X") + ",-2";
            }

            cmd.SendMsgToCallBackMethod(strlog);
        }
    }
}

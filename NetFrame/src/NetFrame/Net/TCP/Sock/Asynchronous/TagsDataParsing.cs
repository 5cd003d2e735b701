/*
 * Turns binary RFID reader response frames into comma-separated text events and passes each one to
 * the Command object's SendMsgToCallBackMethod. Each public handler takes the receive buffer, a
 * start offset and the connection's AsyncSocketState. That state supplies the device ID, the
 * connection kind with its IP address or COM port, the device mode and the scramble flag. The
 * handlers share four helpers: calculate_pc turns a PC word into an EPC byte count, epc_format and
 * FormatString2 print bytes as hex, and GetScrambleTagEPC may rewrite the EPC through ScrambleTag.
 * When parsing throws, most tag handlers send a short "-2" event instead, while the sensor
 * handlers send nothing.
 */
using System;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// Every handler keeps its per-frame values in locals and reads connection details from its
    /// AsyncSocketState argument. The only instance data is the two references set in the
    /// constructor.
    /// </summary>
    public class TagsDataParsing
    {
        public Reader reader;
        /// <summary>
        /// Target for every finished event. Each handler calls SendMsgToCallBackMethod at most once
        /// per frame.
        /// </summary>
        public Command cmd;
        /// <summary>
        /// Both references are stored as given. cmd must not be null before any handler runs,
        /// because every handler ends by calling it.
        /// </summary>
        public TagsDataParsing(Reader reader, Command cmd)
        {
            this.reader = reader;
            this.cmd = cmd;
        }

        /// <summary>
        /// Frame layout after offset: +1 is the command byte, echoed as hex; +3 is the antenna; +4
        /// is an ID type byte; +5 to +8 hold ID bytes; +9 to +13 are five bytes printed as
        /// decimals. There is no try/catch here, so a buffer shorter than offset+14 throws
        /// IndexOutOfRangeException to the caller and no event is sent.
        /// </summary>
        public void GetMultiID(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string antid = data[3 + offset].ToString();
            byte[] tag_id = new byte[6];
            tag_id[0] = data[4 + offset];
            string tag_string = "";
            // For type 0x05 the four bytes are copied after the type byte and all five are printed
            // as ten hex digits, e.g. 05 12 34 56 78 gives "0512345678".
            if (tag_id[0] == 0X05)
            {
                Array.Copy(data, 5 + offset, tag_id, 1, 4);
                tag_string = this.FormatString2(tag_id, 0, 5);
            }
            else
            {
                // Other types split the bytes at +5 and +6 into 6, 6 and 4 bit fields. For
                // example, 0x85 and 0x3C give tag_id[1]=0x21, tag_id[2]=(0x01<<4)|0x3=0x13 and
                // tag_id[3]=0x0C. The bytes at +7 and +8 are kept as they are.
                tag_id[1] = (byte)(data[offset + 5] >> 2);
                tag_id[2] = (byte)(((data[offset + 5] & 0x03) << 4) | (data[offset + 6] >> 4));
                tag_id[3] = (byte)(data[offset + 6] & 0x0F);
                tag_id[4] = data[offset + 7];
                tag_id[5] = data[offset + 8];
                // ID_format prints tag_id[0..2] as two-digit decimals and packs tag_id[3..5] into
                // one six-digit decimal. For example, {01, 33, 19, 12, 0, 1} (decimal) gives
                // "013319" + "786433".
                tag_string = this.ID_format(tag_id, 6);
            }

            // These five fields sit at fixed positions whatever the ID type, because both branches
            // consume the frame only up to offset+8.
            string rssi = data[4 + 5 + offset].ToString();
            string tid_len = data[5 + 5 + offset].ToString();
            string tid_block = data[6 + 5 + offset].ToString();
            string tid_add = data[7 + 5 + offset].ToString();
            string tid_data = data[8 + 5 + offset].ToString();

            string antno = "000001";

            string devID = ""; //设备ID
            // A null device ID gives an empty first field in the event.
            if (clientstate.dev == null)
                devID = "";
            if (clientstate.dev != null)
                devID = clientstate.dev;

            string LocalInfo = ""; //Reader ip port or com

            // Unlike the other handlers, this one appends ":port" to the IP. A connection kind
            // other than net or com leaves the field empty.
            if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                LocalInfo = clientstate.ip_addr + ":" + clientstate.port;
            else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                LocalInfo = clientstate.com;

            // Local clock time taken when the frame is parsed, with milliseconds. It is not a time
            // carried in the frame.
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            // Fields: device ID, command in hex, the constant 1, antenna, ID, the five single
            // bytes, the fixed antno, the connection address and the timestamp.
            string EVENT = devID + "," + data[offset + 1].ToString("X") + "," + 1 + "," + antid + "," + tag_string + "," + rssi + "," + tid_len + "," + tid_block + "," + tid_add + "," + tid_data + "," + antno + "," + LocalInfo + "," + timestamp_for_send;

            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Frame layout after offset: +1 is the command byte. +2 is printed as the antenna, but the
        /// arithmetic also uses it as the count of bytes after it. Then come PC (+3, +4), EPC, an
        /// RSSI block, two bytes read as signed tenths, tid_add, four bytes printed as hex, and one
        /// more byte. Any index past the end of data throws and the catch path sends the -2 event.
        /// </summary>
        public void Get_Multi_EPC_DATA(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                // A count of 2 leaves room only for the two status bytes, so the event carries a
                // 16-bit status instead of a tag.
                if (data[offset + 2] == 0x02)
                {
                    // Big-endian: bytes 0x01 0x02 give 258.
                    string status = ((ushort)((data[offset + 3] << 8) | (data[offset + 4]))).ToString();
                    epc_string = clientstate.dev;
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + status + "," + timestamp_for_send;
                }
                else
                {
                    string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                    // The top five bits of the PC word give the EPC length in 16-bit words. See
                    // calculate_pc.
                    byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                    string epc = this.epc_format(data, offset + 5, epc_len);
                    // The count byte covers PC(2) + EPC + RSSI + 2 + 1 + 4 + 1, so subtracting
                    // epc_len and 10 leaves the RSSI length. For example, a count of 26 with a
                    // 12-byte EPC gives a 4-byte RSSI. A negative result wraps when cast to byte.
                    byte rssi_len = (byte)((data[offset + 2]) - epc_len - 10);

                    string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);

                    // Subtracting 1 from the low byte and then applying ~ negates the 16-bit
                    // signed value, and dividing by -10.0 negates it again. For example, FF 38
                    // gives 0xFF37 = -201, ~(-201) = 200, and 200 / -10.0 = -20. That is the
                    // signed value -200 read in tenths.
                    string para1 = ((~(short)((data[offset + 5 + epc_len + rssi_len] << 8) | (data[offset + 6 + epc_len + rssi_len] - 1))) / (-10.0)).ToString();
                    // Under a culture whose decimal separator is a comma, the number would split
                    // the comma-separated event, so the separator is forced to a dot.
                    para1 = para1.Replace(",", ".");
                    string tid_len = "";
                    string tid_block = "";

                    string tid_add = data[offset + 7 + epc_len + rssi_len].ToString();
                    // Despite the name, these are the four bytes after tid_add, printed as eight
                    // hex digits with no separators.
                    tid_len = (data[offset + 8 + epc_len + rssi_len].ToString("X2") + data[offset + 9 + epc_len + rssi_len].ToString("X2") + data[offset + 10 + epc_len + rssi_len].ToString("X2") + data[offset + 11 + epc_len + rssi_len].ToString("X2"));
                    tid_block = (data[offset + 12 + epc_len + rssi_len]).ToString();

                    epc_string = clientstate.dev;
                    string antno = "000001";

                    if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                        LocalInfo = clientstate.ip_addr;
                    else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                        LocalInfo = clientstate.com;

                    // The EPC is replaced only when the connection's scramble flag is set and the
                    // EPC qualifies. Otherwise it is returned unchanged.
                    epc = this.GetScrambleTagEPC(clientstate, epc); //GetK5K6 判断pc是否为扰频电子标签，K5K6 != null ,扰频处理

                    // The trailing ",," adds two empty columns. The RSSI hex goes in the
                    // fourteenth column.
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + tid_add + "," + epc + "," + pc + "," + para1 + "," + tid_len + "," + tid_block + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + ",,";
                }
            }
            catch
            {
                // The error event is the device ID, command and -2. The device ID is still empty
                // if the exception came before epc_string was assigned.
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Same frame as Get_Multi_EPC_DATA without the five trailing TID bytes. The count byte
        /// covers PC(2) + EPC + RSSI + 2 + 1, so it subtracts 5, and the TID columns are sent
        /// empty.
        /// </summary>
        public void Get_Multi_EPC_DATA_ASK(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                if (data[offset + 2] == 0x02)
                {
                    string status = ((ushort)((data[offset + 3] << 8) | (data[offset + 4]))).ToString();
                    epc_string = clientstate.dev;
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + status + "," + timestamp_for_send;
                }
                else
                {
                    string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                    byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                    string epc = this.epc_format(data, offset + 5, epc_len);
                    // For example, a count of 21 with a 12-byte EPC leaves 21 - 12 - 5 = 4 RSSI
                    // bytes.
                    byte rssi_len = (byte)((data[offset + 2]) - epc_len - 5);

                    string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);

                    string para1 = ((~(short)((data[offset + 5 + epc_len + rssi_len] << 8) | (data[offset + 6 + epc_len + rssi_len] - 1))) / (-10.0)).ToString();
                    para1 = para1.Replace(",", ".");
                    string tid_len = "";
                    string tid_block = "";

                    // tid_add is the last byte the count covers, at offset + 7 + epc_len +
                    // rssi_len.
                    string tid_add = data[offset + 7 + epc_len + rssi_len].ToString();
                    tid_len = "";
                    tid_block = "";

                    epc_string = clientstate.dev;
                    string antno = "000001";

                    if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                        LocalInfo = clientstate.ip_addr;
                    else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                        LocalInfo = clientstate.com;

                    epc = this.GetScrambleTagEPC(clientstate, epc); //GetK5K6 判断pc是否为扰频电子标签，K5K6 != null ,扰频处理

                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + tid_add + "," + epc + "," + pc + "," + para1 + "," + tid_len + "," + tid_block + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + ",,";
                }
            }
            catch
            {
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Module variant: there is no status branch, so every frame is read as a tag record laid
        /// out as PC, EPC, RSSI, two bytes of signed tenths and one trailing byte. epc_string is
        /// not assigned here, so the first event field, and the catch event's first field, is
        /// empty.
        /// </summary>
        public void Get_Module_Multi_EPC_DATA(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                string epc = this.epc_format(data, offset + 5, epc_len);
                // For example, a count of 19 with a 12-byte EPC leaves 19 - 12 - 5 = 2 RSSI bytes.
                byte rssi_len = (byte)((data[offset + 2]) - epc_len - 5);

                string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);

                string para1 = ((~(short)((data[offset + 5 + epc_len + rssi_len] << 8) | (data[offset + 6 + epc_len + rssi_len] - 1))) / (-10.0)).ToString();
                para1 = para1.Replace(",", ".");
                // The trailing byte goes in the fifth column. Columns nine and ten are each a
                // single space.
                string para2 = data[offset + 7 + epc_len + rssi_len].ToString();

                string antno = "000001";

                if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                    LocalInfo = clientstate.ip_addr;
                else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                    LocalInfo = clientstate.com;

                epc = this.GetScrambleTagEPC(clientstate, epc); //GetK5K6 判断pc是否为扰频电子标签，K5K6 != null ,扰频处理

                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + para2 + "," + epc + "," + pc + "," + para1 + "," + " " + "," + " " + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + ",,";
            }
            catch
            {
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// User-memory read result. After the PC come length-prefixed blocks: an EPC sized by the
        /// PC word, then an RSSI length byte and its bytes, a TID length byte and its bytes, and a
        /// user length byte and its bytes. Next comes a user_add byte and, for Machine devices
        /// only, four sensor-ID bytes and one more byte.
        /// </summary>
        public void MULTI_TAGS_USER_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                // As in the other handlers, a count byte of 2 means a status-only frame.
                if (data[offset + 2] == 0x02)
                {
                    string status = ((ushort)((data[offset + 3] << 8) | (data[offset + 4]))).ToString();
                    epc_string = clientstate.dev;
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + status + "," + timestamp_for_send;
                }
                else
                {
                    // Here the PC sits one byte later than in the inventory handlers, at +4 and
                    // +5, so the EPC starts at +6.
                    string pc = (data[offset + 4]).ToString("X2") + (data[offset + 5]).ToString("X2");
                    byte epc_len = (byte)this.calculate_pc(data[offset + 4], data[offset + 5]);
                    string epc = this.epc_format(data, offset + 6, epc_len);
                    // The RSSI length is read from the frame rather than derived from the count
                    // byte.
                    byte rssi_len = data[offset + 6 + epc_len];
                    string rssi = this.epc_format(data, (offset + 7 + epc_len), rssi_len);
                    byte tid_len = data[offset + 7 + epc_len + rssi_len];

                    string tid = this.epc_format(data, offset + 8 + epc_len + rssi_len, tid_len);

                    byte user_len = data[offset + 8 + epc_len + rssi_len + tid_len];
                    string user_message = "";
                    // Only 2 and 4 byte user blocks are decoded. Any other length leaves the value
                    // column empty, though user_add is still located past user_len bytes.
                    if (user_len == 2)
                    {
                        // Same signed-tenths decoding as the RSSI value in the inventory handlers.
                        user_message = ((~(short)((data[offset + 9 + epc_len + rssi_len + tid_len] << 8) | (data[offset + 10 + epc_len + rssi_len + tid_len] - 1))) / (-10.0)).ToString();
                    }
                    else if (user_len == 4)
                    {
                        byte[] tmpbuf = { data[offset + 9 + epc_len + rssi_len + tid_len], data[offset + 10 + epc_len + rssi_len + tid_len], data[offset + 11 + epc_len + rssi_len + tid_len], data[offset + 12 + epc_len + rssi_len + tid_len] };
                        double resistance_s_21;
                        double resistance_s_11;
                        // Each term is 20·log10(first byte) minus a second byte minus 63, in dB.
                        // The two terms are turned to linear values, combined as a
                        // root-sum-square, and turned back to dB. For example, bytes 1, 1, 0, 0
                        // give -63 dB each and about -59.99 dB combined.
                        resistance_s_21 = (20.0 * (Math.Log10(tmpbuf[0]))) - tmpbuf[2] - 0x3f;
                        resistance_s_11 = (20.0 * (Math.Log10(tmpbuf[1]))) - tmpbuf[3] - 0x3f;

                        resistance_s_21 = Math.Pow(10.0, (resistance_s_21 / 20.0));
                        resistance_s_11 = Math.Pow(10.0, (resistance_s_11 / 20.0));

                        double tmp = Math.Sqrt((resistance_s_21 * resistance_s_21) + (resistance_s_11 * resistance_s_11));
                        double tmpa = 20.0 * (Math.Log10(tmp));

                        // Keeps at most the first five characters, counting the sign and dot, so
                        // -59.9897 becomes "-59.9".
                        if(tmpa.ToString().Length < 5)
                            user_message = tmpa.ToString();
                        else
                            user_message = tmpa.ToString().Substring(0, 5);
                    }
                    user_message = user_message.Replace(",", ".");
                    // Sits right after the user block, whatever its length.
                    string user_add = data[offset + 9 + epc_len + rssi_len + tid_len + user_len].ToString();
                    string sensor_id = "";
                    string Rn16 = "";
                    // Only Machine devices carry these five extra bytes. For other modes both
                    // columns stay empty.
                    if (clientstate.dev_mode == DevTypes.Machine)
                    {
                        sensor_id = (data[offset + 10 + epc_len + rssi_len + tid_len + user_len]).ToString("X2") + (data[offset + 11 + epc_len + rssi_len + tid_len + user_len]).ToString("X2") + (data[offset + 12 + epc_len + rssi_len + tid_len + user_len]).ToString("X2") + (data[offset + 13 + epc_len + rssi_len + tid_len + user_len]).ToString("X2");
                        Rn16 = (data[offset + 14 + epc_len + rssi_len + tid_len + user_len]).ToString();
                    }
                    // The device ID is set only when dev is non-null, so the catch event can have
                    // an empty first field.
                    if (clientstate.dev != null)
                        epc_string = clientstate.dev;
                    string antno = "000001";

                    if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                        LocalInfo = clientstate.ip_addr;
                    else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                        LocalInfo = clientstate.com;

                    // Unlike the other tag events, this one ends with three commas and then the
                    // TID as dash-separated hex.
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + user_add + "," + epc + "," + pc + "," + user_message + "," + sensor_id + "," + Rn16 + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + ",,," + tid;
                }
            }
            catch
            {
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Module variant with a four-byte measurement instead of signed tenths. There is no status
        /// branch. After the PC the layout is EPC, RSSI, four bytes and one trailing byte.
        /// epc_string is not assigned, so the first field is empty.
        /// </summary>
        public void START_MULTI_EPC_RESPOND_MODULE(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();

                string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                string epc = this.epc_format(data, offset + 5, epc_len);
                // The count covers PC(2) + EPC + RSSI + 4 + 1, hence minus 7. For example, a count
                // of 20 with a 12-byte EPC leaves 1 RSSI byte.
                byte rssi_len = (byte)((data[offset + 2]) - epc_len - 5 - 2);
                string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);
                // The four bytes are decoded with the same dB combination as a 4-byte user block
                // in MULTI_TAGS_USER_RESPOND.
                byte[] tmpbuf = { data[offset + 5 + epc_len + rssi_len], data[offset + 6 + epc_len + rssi_len], data[offset + 7 + epc_len + rssi_len], data[offset + 8 + epc_len + rssi_len] };
                double resistance_s_21;
                double resistance_s_11;
                resistance_s_21 = (20.0 * (Math.Log10(tmpbuf[0]))) - tmpbuf[2] - 0x3f;
                resistance_s_11 = (20.0 * (Math.Log10(tmpbuf[1]))) - tmpbuf[3] - 0x3f;

                resistance_s_21 = Math.Pow(10.0, (resistance_s_21 / 20.0));
                resistance_s_11 = Math.Pow(10.0, (resistance_s_11 / 20.0));

                double tmp = Math.Sqrt((resistance_s_21 * resistance_s_21) + (resistance_s_11 * resistance_s_11));
                double tmpa = 20.0 * (Math.Log10(tmp));
                string sendmsg = tmpa.ToString();
                // Truncated to five characters as in MULTI_TAGS_USER_RESPOND. The assignment just
                // above is always overwritten.
                if(tmpa.ToString().Length < 5)
                    sendmsg = tmpa.ToString();
                else
                    sendmsg = tmpa.ToString().Substring(0, 5);
                sendmsg = sendmsg.Replace(",", ".");
                // The trailing byte, after the four measurement bytes.
                string para2 = data[offset + 9 + epc_len + rssi_len].ToString();

                string antno = "000001";

                if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                    LocalInfo = clientstate.ip_addr;
                else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                    LocalInfo = clientstate.com;

                epc = this.GetScrambleTagEPC(clientstate, epc); //GetK5K6 判断pc是否为扰频电子标签，K5K6 != null ,扰频处理

                // The second field is the literal 0x61 printed by int.ToString, which gives "97",
                // rather than the frame's command byte. The ninth column is the fixed text "0x17".
                EVENT = epc_string + "," + 0x61.ToString() + "," + 1 + "," + ant + "," + para2 + "," + epc + "," + pc + "," + sendmsg + "," + "0x17" + "," + " " + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + ",,";
            }
            catch
            {
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Machine variant of START_MULTI_EPC_RESPOND_MODULE with the status branch added. The
        /// catch is empty and EVENT is assigned only at the end of each branch, so a failed parse
        /// sends an empty string.
        /// </summary>
        public void START_MULTI_EPC_RESPOND_MACHINE(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                // Assigned before any frame byte is read, so the device ID is present in both
                // branches.
                epc_string = clientstate.dev;
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                if (data[offset + 2] == 0x02)
                {
                    string status = ((ushort)((data[offset + 3] << 8) | (data[offset + 4]))).ToString();
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + status + "," + timestamp_for_send;
                }
                else
                {
                    string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                    byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                    string epc = this.epc_format(data, offset + 5, epc_len);
                    // The count covers PC(2) + EPC + RSSI + 4 + 1, the same as the module variant.
                    byte rssi_len = (byte)((data[offset + 2]) - epc_len - 5 - 2);
                    string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);

                    byte[] tmpbuf = { data[offset + 5 + epc_len + rssi_len], data[offset + 6 + epc_len + rssi_len], data[offset + 7 + epc_len + rssi_len], data[offset + 8 + epc_len + rssi_len] };
                    double resistance_s_21;
                    double resistance_s_11;
                    resistance_s_21 = (20.0 * (Math.Log10(tmpbuf[0]))) - tmpbuf[2] - 0x3f;
                    resistance_s_11 = (20.0 * (Math.Log10(tmpbuf[1]))) - tmpbuf[3] - 0x3f;

                    resistance_s_21 = Math.Pow(10.0, (resistance_s_21 / 20.0));
                    resistance_s_11 = Math.Pow(10.0, (resistance_s_11 / 20.0));

                    double tmp = Math.Sqrt((resistance_s_21 * resistance_s_21) + (resistance_s_11 * resistance_s_11));
                    double tmpa = 20.0 * (Math.Log10(tmp));
                    string sendmsg = "";
                    if(tmpa.ToString().Length < 5)
                        sendmsg = tmpa.ToString();
                    else
                        sendmsg = tmpa.ToString().Substring(0, 5);
                    sendmsg = sendmsg.Replace(",", ".");
                    string sensor_id = "";
                    string Rn16 = "";
                    // Trailing byte after the four measurement bytes. The sensor-ID column is
                    // fixed to "0x17" and the Rn16 column is empty.
                    string para2 = data[offset + 9 + epc_len + rssi_len].ToString();
                    sensor_id = "0x17";
                    Rn16 = "";
                    string antno = "000001";

                    if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                        LocalInfo = clientstate.ip_addr;
                    else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                        LocalInfo = clientstate.com;

                    epc = this.GetScrambleTagEPC(clientstate, epc); //GetK5K6 判断pc是否为扰频电子标签，K5K6 != null ,扰频处理

                    EVENT = epc_string + "," + 0x61.ToString() + "," + 1 + "," + ant + "," + para2 + "," + epc + "," + pc + "," + sendmsg + "," + sensor_id + "," + Rn16 + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + ",,";
                }
            }
            catch (System.Exception)
            {
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// LTU sensor frame, read at fixed positions counted from the start of data. Byte 3 chooses
        /// the temperature formula: 0x01 for T31, 0x03 for T32. Any other value leaves the
        /// temperature and sensor type empty but still sends the tag fields. The send is inside the
        /// try, so a failed parse sends nothing.
        /// </summary>
        public void READ_SENSOR_LTU_TAGS_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string temp = "";
            string sensorType = "";
            try
            {
                if (data[3] == 0x01)
                {

                    // The two bytes are turned into a hex string by Conversion.byteToHexStrs and
                    // parsed as base 16. Because the third pair goes through ToInt16, a four-digit
                    // hex value at or above 8000 reads as negative.
                    byte[] tmpbuf = { data[5], data[6] };
                    double tmp1 = (Convert.ToInt32(Conversion.byteToHexStrs(tmpbuf), 16));
                    byte[] tmpbuf1 = { data[7], data[8] };
                    double tmp2 = (Convert.ToInt32(Conversion.byteToHexStrs(tmpbuf1), 16));
                    byte[] tmpbuf2 = { data[11], data[12] };
                    double tmp3 = (Convert.ToInt16(Conversion.byteToHexStrs(tmpbuf2), 16));
                    double value = (tmp3 / 100) - 101;
                    // T31 combines the three readings, the third scaled by 1/100 and shifted by
                    // -101, in one reciprocal expression.
                    temp = (11984.47 / (21.25 + tmp1 + (tmp2 / 2752) + value) - 301.57).ToString();
                    string tmp = ".";
                    int index = temp.IndexOf(tmp);
                    // Keeps two decimals when there are four or more, e.g. "23.45678" → "23.45". A
                    // value with exactly three decimals, such as "23.456", is left as it is.
                    if (temp.Length > index + 4)
                        temp = temp.Substring(0, index + 3);
                    sensorType = "(T31)";
                }
                if (data[3] == 0x03)
                {
                    byte[] tmpbuf1 = { data[7], data[8] };
                    double tmp2 = (Convert.ToInt32(Conversion.byteToHexStrs(tmpbuf1), 16));
                    byte[] tmpbuf2 = { data[11], data[12] };
                    double tmp3 = (Convert.ToInt16(Conversion.byteToHexStrs(tmpbuf2), 16));
                    // T32 uses only the second and third pairs. Results above 125 are stretched,
                    // e.g. 140 → 140 × 1.25 - 25 = 150.
                    double value = (11109.6 / (24 + (tmp2 + tmp3) / 375.3) - 290);
                    if (value > 125)
                        value = value * 1.25 - 25;
                    temp = (value).ToString();
                    string tmp = ".";
                    int index = temp.IndexOf(tmp);
                    if (temp.Length > index + 4)
                        temp = temp.Substring(0, index + 3);
                    sensorType = "(T32)";
                }
                // add according to sensor reader, not module
                offset = 10;
                // With offset forced to 10, the PC sits at bytes 13 and 14 and the EPC starts at
                // 15.
                string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                int EPClen = epc_len & 0xFF;
                string epc = this.epc_format(data, offset + 5, epc_len);
                string antid = "";
                // The signed-tenths value follows the EPC at 15+EPClen and 16+EPClen, and para3 is
                // the next byte.
                string sendmsg = ((~(short)((data[14 + EPClen + 1] << 8) | (data[14 + EPClen + 2] - 1))) / (-10.0)).ToString();
                sendmsg = sendmsg.Replace(",", ".");
                string tid_add = "";
                string para4 = "";
                string antno = "000001";

                string antip = "";
                if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                    antip = clientstate.ip_addr;
                else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                    antip = clientstate.com;

                string para3 = "";

                para3 = data[14 + EPClen + 3].ToString();

                epc_string = clientstate.dev; //设备ID
                // Columns four, nine, ten and fourteen are empty. The temperature and "(T31)" or
                // "(T32)" are the last two columns.
                EVENT = epc_string + "," + data[1].ToString("X") + "," + 1 + "," + para4 + "," + para3 + "," + epc + "," + pc + "," + sendmsg + "," + tid_add + "," + antid + "," + antip + "," + antno + "," + timestamp_for_send + "," + antid + "," + temp + "," + sensorType;
                cmd.SendMsgToCallBackMethod(EVENT);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// RFM sensor frame at fixed positions. Bytes 5 to 16 hold a 12-byte EPC, 17 and 18 hold
        /// signed tenths, 19 is a tag type, 20 is a sensor version, and 21 to 30 hold five 16-bit
        /// readings. A second PC word at 31 and 32 is followed by its EPC from 33. The send is
        /// inside the try, so a failed parse sends nothing.
        /// </summary>
        public void READ_SENSOR_RFM_TAGS_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            // modified according to Reader response message

            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string temp = "";
            string sensorType = "";
            try
            {
                epc_string = clientstate.dev;
                string epc = this.epc_format(data, 5, 12);
                string sendmsg = ((~(short)((data[17] << 8) | (data[18] - 1))) / (-10.0)).ToString();
                sendmsg = sendmsg.Replace(",", ".");
                string tagType = data[19].ToString();
                string sensorVersion = data[20].ToString();

                byte[] tmpbuf = { data[21], data[22] };
                // Each pair is turned into an int by Conversion.BytesToInt, so byte order follows
                // that helper.
                int tmp1 = (Conversion.BytesToInt(tmpbuf));
                byte[] tmpbuf1 = { data[23], data[24] };
                int tmp2 = (Conversion.BytesToInt(tmpbuf1));
                byte[] tmpbuf2 = { data[25], data[26] };
                int tmp3 = (Conversion.BytesToInt(tmpbuf2));
                byte[] tmpbuf3 = { data[27], data[28] };
                int tmp4 = (Conversion.BytesToInt(tmpbuf3));
                byte[] tmpbuf4 = { data[29], data[30] };
                int tmp5 = (Conversion.BytesToInt(tmpbuf4));

                // This EPC, sized by its own PC word, goes in the EPC column. The fixed 12-byte
                // EPC from byte 5 goes in the fourteenth column.
                string pc = (data[31]).ToString("X2") + (data[32]).ToString("X2");
                byte epc_len = (byte)this.calculate_pc(data[31], data[32]);
                int EPClen = epc_len & 0xFF;
                string epc_tmp = this.epc_format(data, 33, epc_len);
                sensorType = "(RFM_" + sensorVersion + ")";
                // All operands are int, so the division truncates before the result becomes a
                // double. Equal fourth and fifth readings throw DivideByZeroException, which is
                // swallowed. For example, 500, 800, 1300, 0 and 1000 give 250 + 800 = 1050.
                double tmp = ((tmp3 - tmp2) * (tmp1 - tmp4)) / (tmp5 - tmp4) + tmp2;
                // Offset by 800 and scaled by 1/10, so 1050 becomes 25.
                double tmp_t = (tmp - 800) / 10;
                temp = tmp_t.ToString();
                string tmp_s = ".";
                int index = temp.IndexOf(tmp_s);
                if (temp.Length > index + 4)
                    temp = temp.Substring(0, index + 3);
                string tid_add = "";
                string para4 = "";
                string antno = "000001";
                string antid = "";
                string antip = "";
                if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                    antip = clientstate.ip_addr;
                else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                    antip = clientstate.com;

                // The sensor type includes the version byte, e.g. "(RFM_3)".
                EVENT = epc_string + "," + data[1].ToString("X") + "," + 1 + "," + tid_add + "," + tagType + "," + epc_tmp + "," + pc + "," + sendmsg + "," + para4 + "," + antid + "," + antip + "," + antno + "," + timestamp_for_send + "," + epc + "," + temp + "," + sensorType;
                cmd.SendMsgToCallBackMethod(EVENT);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// NMV2D sensor frame at fixed positions. Bytes 5 and 6 hold a 16-bit reading, 7 is a sign
        /// selector and 8 is an adjustment. The PC word is at 9 and 10, the EPC starts at 11 and is
        /// followed by two bytes of signed tenths and a tag-type byte. The send is inside the try,
        /// so a failed parse sends nothing.
        /// </summary>
        public void READ_SENSOR_NMV2D_TAGS_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            //modified according to real Reader response message

            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            string temp = "";
            string sensorType = "";
            try
            {
                epc_string = clientstate.dev;

                byte[] tmpbuf = { data[5], data[6] };
                int tmp1 = (Conversion.BytesToInt(tmpbuf));
                int tmp2 = (data[8] & 0xFF);
                double val = 0.0;
                // Selector 0x00 adds the adjustment byte and any other value subtracts it.
                if (data[7] == 0x00)
                {
                    // For example, a reading of 555 with adjustment 0 gives (555 - 500) / 5.4817 +
                    // 24.9 ≈ 34.93.
                    val = ((tmp1 + tmp2) - 500) / 5.4817 + 24.9;
                }
                else
                {
                    val = ((tmp1 - tmp2) - 500) / 5.4817 + 24.9;
                }
                temp = val.ToString();
                string tmp = ".";
                int index = temp.IndexOf(tmp);
                if (temp.Length > index + 4)
                    temp = temp.Substring(0, index + 3);
                sensorType = "(NMV2D)";

                string pc = (data[9]).ToString("X2") + (data[10]).ToString("X2");
                byte epc_len = (byte)this.calculate_pc(data[9], data[10]);
                int EPClen = epc_len & 0xFF;
                string epc = this.epc_format(data, 11, epc_len);
                // Signed tenths immediately after the EPC.
                string sendmsg = ((~(short)((data[11 + EPClen] << 8) | (data[12 + EPClen] - 1))) / (-10.0)).ToString();
                sendmsg = sendmsg.Replace(",", ".");

                string tagType = data[13 + EPClen].ToString();
                string tid_add = "";
                string para4 = "";
                string antno = "000001";

                string antip = "";
                if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                    antip = clientstate.ip_addr;
                else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                    antip = clientstate.com;

                string antid = "";

                // Columns four, nine, ten and fourteen are empty. The temperature and "(NMV2D)"
                // come last.
                EVENT = epc_string + "," + data[1].ToString("X") + "," + 1 + "," + antid + "," + tagType + "," + epc + "," + pc + "," + sendmsg + "," + tid_add + "," + para4 + "," + antip + "," + antno + "," + timestamp_for_send + "," + "" + "," + temp + "," + sensorType;
                cmd.SendMsgToCallBackMethod(EVENT);
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Module variant with temperature data. After the PC come EPC, RSSI, two bytes of signed
        /// tenths, a trailing byte and six temperature bytes: a flagged word and two signed words.
        /// There is no status branch and no scramble step. epc_string is never assigned, so the
        /// first field is empty.
        /// </summary>
        public void Get_Module_Multi_EPC_DATA_Temp(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");


            try
            {
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                string epc = this.epc_format(data, offset + 5, epc_len);
                // The count covers PC(2) + EPC + RSSI + 2 + 1 + 6, hence minus 11.
                byte rssi_len = (byte)((data[offset + 2]) - epc_len - 5 - 6);
                string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);

                string para1 = ((~(short)((data[offset + 5 + epc_len + rssi_len] << 8) | (data[offset + 6 + epc_len + rssi_len] - 1))) / (-10.0)).ToString();
                para1 = para1.Replace(",", ".");
                string para2 = data[offset + 7 + epc_len + rssi_len].ToString();

                string temp = "";

                uint tmp = data[offset + 8 + epc_len + rssi_len];
                tmp <<= 8;
                tmp |= data[offset + 9 + epc_len + rssi_len];
                // The temperature is computed only when the top four bits of the first word are
                // all set. Otherwise the column gets the fixed non-numeric text from the else
                // branch.
                if ((tmp & 0xf000) == 0xf000)
                {
                    // Keeps the low 11 bits, a value from 0 to 2047.
                    tmp &= 0x7FF;
                    double tmp1 = Convert.ToDouble(tmp);

                    uint tmp3 = (uint)data[offset + 10 + epc_len + rssi_len] << 8;
                    tmp3 |= data[offset + 11 + epc_len + rssi_len];
                    uint tmp5 = (uint)data[offset + 12 + epc_len + rssi_len] << 8;
                    tmp5 |= data[offset + 13 + epc_len + rssi_len];
                    double tmp_m = 0;
                    // Two's-complement sign handling: for 0xFFFE, ~ and the 0xFFFF mask give 1,
                    // plus 1 gives 2, and the "-" prefix yields -2.
                    if ((tmp3 & 0x8000) != 0)
                    {
                        string mark = "-";
                        tmp3 = ~tmp3;
                        tmp3 &= 0xFFFF;
                        tmp3 = tmp3 + 1;
                        string tmp_s = (mark + tmp3.ToString());

                        tmp_m = Convert.ToDouble(Convert.ToInt32(tmp_s));
                    }
                    else
                    {
                        tmp_m = Convert.ToDouble(tmp3);
                    }

                    double tmp_n = 0;
                    if ((tmp5 & 0x8000) != 0)
                    {
                        string mark = "-";
                        tmp5 = ~tmp5;
                        tmp5 &= 0xFFFF;
                        tmp5 = tmp5 + 1;
                        string tmp_s = (mark + tmp5.ToString());

                        tmp_n = Convert.ToDouble(Convert.ToInt32(tmp_s));
                    }
                    else
                    {
                        tmp_n = Convert.ToDouble(tmp5);
                    }
                    // For example, 1000, 2000 and 0 give vol = 2, and the cubic gives about
                    // -51.2198.
                    double vol = (tmp1 * tmp_m) / ((double)1000000) - tmp_n / ((double)1000);
                    temp = (-0.0203 * vol * vol * vol + 0.555 * vol * vol + 7.4863 * vol - 68.25).ToString();
                    // Cut to seven characters, then to two decimals if four or more remain.
                    // -51.2198… becomes "-51.219", which keeps three decimals because seven
                    // characters is not more than dot index + 4.
                    temp = temp.Substring(0, 7);
                    string tmp_s1 = ".";
                    int index = temp.IndexOf(tmp_s1);
                    if (temp.Length > index + 4)
                        temp = temp.Substring(0, index + 3);
                }
                else
                {
                    temp = "无效";
                }
                string sensorType = "(T27)";
                string antno = "000001";

                if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                    LocalInfo = clientstate.ip_addr;
                else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                    LocalInfo = clientstate.com;

                // Columns nine and ten are single spaces. The temperature and "(T27)" follow the
                // RSSI.
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + para2 + "," + epc + "," + pc + "," + para1 + "," + " " + "," + " " + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + "," + temp + "," + sensorType;
            }
            catch
            {
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Inventory frame with temperature data. It has the status branch of Get_Multi_EPC_DATA
        /// and the same six-byte temperature block as Get_Module_Multi_EPC_DATA_Temp, located after
        /// tid_add. There is no scramble step. The device ID is set before parsing, so the catch
        /// event carries it.
        /// </summary>
        public void Get_Multi_EPC_DATA_Temp(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string EVENT = "";
            string epc_string = "";
            string timestamp_for_send = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

            try
            {
                epc_string = clientstate.dev;
                string LocalInfo = ""; //Reader ip port or com
                string ant = data[offset + 2].ToString();
                if (data[offset + 2] == 0x02)
                {
                    string status = ((ushort)((data[offset + 3] << 8) | (data[offset + 4]))).ToString();
                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + status + "," + timestamp_for_send;
                }
                else
                {
                    string pc = (data[offset + 3]).ToString("X2") + (data[offset + 4]).ToString("X2");
                    byte epc_len = (byte)this.calculate_pc(data[offset + 3], data[offset + 4]);
                    string epc = this.epc_format(data, offset + 5, epc_len);
                    // The count covers PC(2) + EPC + RSSI + 2 + 1 + 6, so 10 + 1 is subtracted.
                    byte rssi_len = (byte)((data[offset + 2]) - epc_len - 10 - 1);
                    string rssi = this.epc_format(data, offset + 5 + epc_len, rssi_len);

                    string para1 = ((~(short)((data[offset + 5 + epc_len + rssi_len] << 8) | (data[offset + 6 + epc_len + rssi_len] - 1))) / (-10.0)).ToString();
                    para1 = para1.Replace(",", ".");
                    string tid_len = "";
                    string tid_block = "";
                    string tid_add = data[offset + 7 + epc_len + rssi_len].ToString();
                    string temp = "";

                    uint tmp = data[offset + 8 + epc_len + rssi_len];
                    tmp <<= 8;
                    tmp |= data[offset + 9 + epc_len + rssi_len];
                    if ((tmp & 0xf000) == 0xf000)
                    {
                        tmp &= 0x7FF;
                        double tmp1 = Convert.ToDouble(tmp);
                        uint tmp2 = (uint)data[offset + 10 + epc_len + rssi_len] << 8;
                        tmp2 |= data[offset + 11 + epc_len + rssi_len];
                        uint tmp3 = (uint)data[offset + 12 + epc_len + rssi_len] << 8;
                        tmp3 |= data[offset + 13 + epc_len + rssi_len];
                        double tmpM = 0;
                        if ((tmp2 & 0x8000) != 0)
                        {
                            string mark = "-";
                            tmp2 = ~tmp2;
                            tmp2 &= 0xFFFF;
                            tmp2 += 1;
                            string tmp_s = (mark + tmp2.ToString());
                            tmpM = Convert.ToDouble(Convert.ToInt32(tmp_s));
                        }
                        else
                            tmpM = Convert.ToDouble(tmp2);
                        double tmpN = 0;
                        if ((tmp3 & 0x8000) != 0)
                        {
                            string mark = "-";
                            tmp3 = ~tmp3;
                            tmp3 &= 0xFFFF;
                            tmp3 += 1;
                            string tmp_s = (mark + tmp3.ToString());
                            tmpN = Convert.ToDouble(Convert.ToInt32(tmp_s));
                        }
                        else
                            tmpN = Convert.ToDouble(tmp3);
                        double vol = (tmp1 * tmpM) / ((double)1000000) - tmpN / ((double)1000);
                        temp = (-0.0203 * vol * vol * vol + 0.555 * vol * vol + 7.4863 * vol - 68.25).ToString();
                        temp = temp.Substring(0, 7);
                        string tmp_s1 = ".";
                        int index = temp.IndexOf(tmp_s1);
                        if (temp.Length > index + 4)
                        {
                            temp = temp.Substring(0, index + 3);
                        }
                    }
                    else
                    {
                        temp = "无效";
                    }
                    string sensorType = "(T27)";
                    // The tid_len column repeats, as hex, the first four bytes of the temperature
                    // block. tid_block is read and then emptied, so its column is empty.
                    tid_len = (data[offset + 8 + epc_len + rssi_len].ToString("X2") + data[offset + 9 + epc_len + rssi_len].ToString("X2") + data[offset + 10 + epc_len + rssi_len].ToString("X2") + data[offset + 11 + epc_len + rssi_len].ToString("X2"));
                    tid_block = (data[offset + 12 + epc_len + rssi_len]).ToString();
                    tid_block = "";

                    string antno = "000001";

                    if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.net)
                        LocalInfo = clientstate.ip_addr;
                    else if (clientstate.types == NetFrame.Net.TCP.Sock.Asynchronous.connect.com)
                        LocalInfo = clientstate.com;

                    EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + 1 + "," + ant + "," + tid_add + "," + epc + "," + pc + "," + para1 + "," + tid_len + "," + tid_block + "," + LocalInfo + "," + antno + "," + timestamp_for_send + "," + rssi + "," + temp + "," + sensorType;
                }
            }
            catch
            {
                EVENT = epc_string + "," + data[offset + 1].ToString("X") + "," + (-2);
            }
            cmd.SendMsgToCallBackMethod(EVENT);
        }

        /// <summary>
        /// Returns the EPC unchanged unless the connection's scramble flag is set and the EPC
        /// parses to at least 16 bytes. Dashes from epc_format are removed before the hex
        /// conversion. Any exception, including from the conversion or ScrambleTag, also returns
        /// the input.
        /// </summary>
        public string GetScrambleTagEPC(AsyncSocketState clientstate, string epc)
        {
            try
            {
                if (clientstate.isScrambleTag)
                {
                    byte[] byTemp = Conversion.strToToHexByte(epc.Replace("-", ""));
                    if (byTemp.Length >= 16)
                    {
                        // An EPC whose bytes 12 to 15 are all zero is returned as it is.
                        if (byTemp[12] == 0x00 && byTemp[13] == 0x00 && byTemp[14] == 0x00 && byTemp[15] == 0x00)
                        {
                            return epc;
                        }
                        else
                        {
                            // ScrambleTag.GetK5K6 is called twice with the same EPC: once as the
                            // test and once for the value.
                            if (ScrambleTag.GetK5K6(epc) != null)
                            {
                                byte[] k5k6 = ScrambleTag.GetK5K6(epc);

                                // The four groups of four bytes use each position from 0 to 15
                                // exactly once, in a fixed interleaved order.
                                byte[] byScrSeed = new byte[4] { byTemp[0], byTemp[5], byTemp[10], byTemp[15] };
                                byte[] byPCEPC = new byte[4] { byTemp[3], byTemp[6], byTemp[9], byTemp[12] };
                                byte[] byCRCNSI = new byte[4] { byTemp[4], byTemp[1], byTemp[2], byTemp[7] };
                                byte[] byPSRPSR = new byte[4] { byTemp[8], byTemp[13], byTemp[14], byTemp[11] };

                                epc = ScrambleTag.GetScrambleTag(k5k6, byScrSeed, byPCEPC, byCRCNSI, byPSRPSR);
                                return epc;
                            }
                        }
                    }
                }
                return epc;
            }
            catch (System.Exception)
            {
                return epc;
            }
        }

        /// <summary>
        /// Takes bits 15 to 11 of the PC word as a word count and doubles it into bytes. For
        /// example, 0x30 0x00 gives 0x3000 &gt;&gt; 11 = 6 words, which is 12 bytes. The largest
        /// result is 31 × 2 = 62.
        /// </summary>
        protected UInt16 calculate_pc(byte pc_msb, byte pc_lsb)
        {
            UInt16 epc_len = 0;
            UInt16 temp = 0;
            temp = (UInt16)((pc_msb << 8) + pc_lsb);
            epc_len = (UInt16)((temp >> 11) * 2);
            return epc_len;
        }

        /// <summary>
        /// Prints epc_len bytes from startadd as uppercase hex joined by "-", e.g. E2 00 → "E2-00".
        /// A length of 0 gives an empty string, and reading past the array throws.
        /// </summary>
        private string epc_format(byte[] epc, int startadd, byte epc_len)
        {
            string str = "";
            for (int i = 0; i < epc_len; i++)
            {
                str += epc[startadd + i].ToString("X2");
                if (i < epc_len - 1)
                {
                    str += "-";
                }

            }
            return str;
        }

        /// <summary>
        /// The first three bytes are each printed with "d2", so values above 99 take three digits.
        /// The remaining bytes are packed into one integer.
        /// </summary>
        private string ID_format(byte[] epc, byte epc_len)
        {
            string str = "";
            int d = 0;
            for (int i = 0; i < epc_len; i++)
            {
                if (i > 2)
                {
                    // With epc_len 6 the shifts are 16, 8 and 0 for bytes 3, 4 and 5, so the three
                    // bytes form a 24-bit big-endian number.
                    d += epc[i] << (40 - i * 8);
                }
                else
                    str += epc[i].ToString("d2");
            }
            // Padded to at least six digits. Values above 999999 print more.
            str += d.ToString("d6");

            return str;
        }

        /// <summary>
        /// Prints len bytes from startadd as uppercase hex with no separators.
        /// </summary>
        public string FormatString2(byte[] array, int startadd, ushort len)
        {
            string str = string.Empty;
            // A range past the end of the array returns an empty string instead of throwing.
            if ((len + startadd) > array.Length)
            {
                return str;
            }
            else
            {
                for (int i = 0; i < len; i++)
                {
                    str = str + array[startadd + i].ToString("X2");
                }
                return str;
            }
        }
    }
}

/*
 * Turns reader replies to tag read, write, lock and kill commands into results for the caller.
 * Each handler treats the byte at offset+3 as the status, where 0x01 means success, and echoes the
 * byte at offset+1 in hex. It builds a comma-separated message "device,code,result[,value]". The
 * result is 1 on success, -1 for any other status, or -2 when parsing throws. For read, write and
 * lock, the reader's Is_ReadAndWrite_Tags_ReturnValue flag decides whether that string goes to the
 * Command callback or a typed Command event is raised instead.
 */
using System;
using System.Net.Sockets;
using NetFrame.Net.TCP.Sock.Asynchronous;



namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    public class AccessTagsDataHandle
    {
        /// <summary>
        /// Its Is_ReadAndWrite_Tags_ReturnValue flag is checked on every reply to choose between
        /// the string callback and the typed events.
        /// </summary>
        public  Reader reader;
        /// <summary>
        /// Supplies hex formatting and both delivery paths: the message callback and the read,
        /// write and lock events.
        /// </summary>
        public  Command cmd ;

        public AccessTagsDataHandle(Reader reader,Command cmd)
        {
            this.reader =reader;
            this.cmd =cmd;
        }

        public  void ReadTags(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendMsg = "";
            string readerid = clientstate.dev;
            string readerTags = "";
            try
            {
                // A buffer too short for these indexes throws and is reported as -2 by the catch
                // below.
                if (data[offset + 3] == 0x01)
                {
                    // The count is big-endian and each unit is two bytes. For example, bytes 0x00
                    // 0x06 give 6, so 12 bytes are copied starting at offset+6.
                    UInt16 TagCount = (UInt16)((data[offset + 4] << 8) | data[offset + 5]);
                    byte[] TagArray = new byte[TagCount * 2];
                    System.Buffer.BlockCopy(data, offset + 6, TagArray, 0, TagCount * 2);

                    string Inventory_strEPC = cmd.ToHexString(TagArray);
                    // The scramble step may return its input unchanged, so dashes are stripped
                    // here in either case.
                    Inventory_strEPC = GetScrambleTagEPC(clientstate, Inventory_strEPC).Replace("-", "");
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",1," + Inventory_strEPC;
                    readerTags = Inventory_strEPC;
                }
                else
                {
                    readerTags = ErrorNum.SEND_FAILE;
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch (Exception)
            {
                readerTags = ErrorNum.SEND_FAILE;
                sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-2";
            }

            // With the flag off, the caller receives the full string. With it on, the read event
            // carries only the EPC hex or the failure code.
            if (!reader.Is_ReadAndWrite_Tags_ReturnValue)
            {
                cmd.SendMsgToCallBackMethod(sendMsg);

            }
            else
            {
                Command.ReadTagsEventArgs e =new Command.ReadTagsEventArgs(readerTags);
                cmd.showTagsData(e);              
            }
        }


        public  void WriteTags(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendMsg = "";
            string readerid = clientstate.dev;
            try
            {
                if (data[offset + 3] == 0x01)
                {
                    // On success the byte at offset+4 is appended in decimal, unlike the code at
                    // offset+1, which is shown in hex.
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 4].ToString();

                    // The success and failure events are raised inside each branch, while the
                    // string callback below is sent only when the flag is off.
                    if (reader.Is_ReadAndWrite_Tags_ReturnValue)
                        cmd.WriteSuccess_Tags(EventArgs.Empty);
                }
                else
                {
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-1";

                    if (reader.Is_ReadAndWrite_Tags_ReturnValue)
                        cmd.WriteFail_Tags(EventArgs.Empty);
                }
            }
            catch
            {
                sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-2";

                if (reader.Is_ReadAndWrite_Tags_ReturnValue)
                    cmd.WriteFail_Tags(EventArgs.Empty);
            }

            if (!reader.Is_ReadAndWrite_Tags_ReturnValue)
            {
                cmd.SendMsgToCallBackMethod(sendMsg);
             
            }
        }


        public  void LockTags(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendMsg = "";
            string readerid = clientstate.dev;
            string readerTags = "";
            try
            {
                if (data[offset + 3] == 0x01)
                {
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 4].ToString();
                    // The lock event carries only SEND_OK or SEND_FAILE, not the byte at offset+4.
                    readerTags = ErrorNum.SEND_OK;
                }
                else
                {
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-1";
                    readerTags = ErrorNum.SEND_FAILE;
                }
            }
            catch
            {
                sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-2";
                readerTags = ErrorNum.SEND_FAILE;
            }

            if (!reader.Is_ReadAndWrite_Tags_ReturnValue)
            {
                cmd.SendMsgToCallBackMethod(sendMsg);

            }
            else
            {
                Command.LockTagsEventArgs e =new Command.LockTagsEventArgs(readerTags);
                cmd.showLockTagsData(e);            
            }
        }

        public  void KillTags(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendMsg = "";
            string readerid = clientstate.dev;
            try
            {
                if (data[offset + 3] == 0x01)
                {
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",1," + data[offset + 4].ToString();
                }
                else
                {
                    sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-1";
                }
            }
            catch
            {
                sendMsg = readerid + "," + data[offset + 1].ToString("X") + ",-2";
            }
            // Unlike the other handlers, kill replies always go through the string callback,
            // whatever the reader flag.
            cmd.SendMsgToCallBackMethod(sendMsg);          
        }
        /// <summary>
        /// disrupt标签
        /// </summary>
        public string GetScrambleTagEPC(AsyncSocketState clientstate,string epc)
        {
            // Any exception, such as malformed hex, falls through to return the input EPC as
            // given.
            try{
            if(clientstate.isScrambleTag)
            {
                byte[] epcTemp = Conversion.strToToHexByte(epc.Replace("-","")); 
                // EPCs shorter than 16 bytes, and those whose bytes 12 to 15 are all zero, are
                // returned unchanged.
                if (epcTemp.Length >= 16)
                {
                    if (epcTemp[12] ==0x00 && epcTemp[13]==0X00 && epcTemp[14]==0X00 && epcTemp[15]==0X00 )
                    {
                        return epc;
                    }
                    if (ScrambleTag.GetK5K6(epc) != null)
                    {
                        byte[] k5k6 = ScrambleTag.GetK5K6(epc);
                        // The 16 bytes are regrouped into four 4-byte keys along a diagonal
                        // pattern; for example, k0 takes bytes 0, 5, 10 and 15. The ScrambleTag
                        // result then replaces the EPC. When GetK5K6 yields null, the EPC is kept.
                        byte[] k0 = new byte[] { epcTemp[0], epcTemp[5], epcTemp[10], epcTemp[15] };
                        byte[] k1 = new byte[] { epcTemp[3], epcTemp[6], epcTemp[9], epcTemp[12] };
                        byte[] k2 = new byte[] { epcTemp[4], epcTemp[1], epcTemp[2], epcTemp[7] };
                        byte[] k3 = new byte[] { epcTemp[8], epcTemp[13], epcTemp[14], epcTemp[11] };
                        epc = ScrambleTag.GetScrambleTag(k5k6, k0, k1, k2, k3);
                        return epc;
                    }
                }
            }
            return epc;
            }
            catch(Exception)
            {
            }
            return epc;
        }
    }
}

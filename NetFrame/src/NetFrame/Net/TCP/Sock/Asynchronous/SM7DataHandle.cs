/*
 * Formats SM7 module replies as comma-separated text and passes each to
 * Command.SendMsgToCallBackMethod. SM7_MODULE_RESPOND picks a handler from the command byte
 * data[3]. Each handler builds dev, the bytes at offset+1 and offset+3, then 1, the status byte
 * data[4] and a payload. If any index is out of range, the catch sends the same two fields
 * followed by -2, read through ByteAt so that the fallback itself cannot throw.
 */
using System;
using System.IO.Ports;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    public class SM7DataHandle
    {
        public Reader reader;
        public Command cmd;
        public SM7DataHandle(Reader reader, Command cmd)
        {
            this.reader = reader;
            this.cmd = cmd;
        }

        /// <summary>
        /// Arrays shorter than 4 bytes, and command bytes other than 0x80, 0x81 and 0x82, produce
        /// no message at all.
        /// </summary>
        public void SM7_MODULE_RESPOND(byte[] data, int offset, int len,AsyncSocketState clientstate)
        {
            if (data == null || data.Length < 4)
            {
                return;
            }
            //获取指令类型
            switch (data[3])
            {
                case 0x80:
                    GET_RT232_RESPOND(data, offset, len, clientstate);
                    break;

                case 0x81:
                    GET_TONKE2_RESPOND(data, offset, len, clientstate);
                    break;

                case 0x82:
                    GET_WRITE_TAGS_RESPOND(data, offset, len, clientstate);
                    break;
            }
        }

        /// <summary>
        /// 获取读取232DB返回值处理方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <param name="clientstate"></param>
        public void GET_RT232_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendata = "";
            string dev = clientstate.dev;

            try
            {
                //解析指令执行状态
                string status = data[4].ToString("X2");
                //解析标签EPCIDBASE64
                string epc = data[5].ToString("X2") + data[6].ToString("X2") + data[7].ToString("X2") + data[8].ToString("X2");

                // Status and tag bytes come from fixed indexes 4 to 8, while the two header fields
                // are read relative to offset. For example, dev "A1", offset 0, data[1]=0x05,
                // data[3]=0x80, data[4]=0x00 and tag bytes 01 02 03 04 give
                // "A1,05,80,1,00,01020304".
                sendata = dev + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + ",1," + status + "," + epc;
            }
            catch
            {
                // The first field uses format "X", so 0x05 becomes "5" here instead of "05" as on
                // success.
                sendata = dev + "," + ByteAt(data, offset + 1, "X") + "," + ByteAt(data, offset + 3, "X2") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(sendata);
        }
        /// <summary>
        /// 获取读取TONKE2DB返回值处理方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <param name="clientstate"></param>
        public void GET_TONKE2_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendata = "";
            string dev = clientstate.dev;

            try
            {
                //解析指令执行状态
                string status = data[4].ToString("X2");
                //解析标签EPCIDBASE64
                byte[] epc_b = new byte[8];

                // Needs data to reach index 12; a shorter array throws here and the -2 message is
                // sent.
                Array.Copy(data, 5, epc_b, 0, 8);
                string epc = Conversion.byteToHexStrs(epc_b);

                sendata = dev + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + ",1," + status + "," + epc;
            }
            catch
            {
                sendata = dev + "," + ByteAt(data, offset + 1, "X") + "," + ByteAt(data, offset + 3, "X2") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(sendata);
        }
        /// <summary>
        /// 获取写TONKE2DB返回值处理方法
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <param name="len"></param>
        /// <param name="clientstate"></param>
        public void GET_WRITE_TAGS_RESPOND(byte[] data, int offset, int len, AsyncSocketState clientstate)
        {
            string sendata = "";
            string dev = clientstate.dev;
            try
            {
                //解析指令执行状态
                string status = data[4].ToString("X2");
                //解析标签EPCIDBASE64,由于只有存型为UII写有返回,实际不做处理
                string rerurn = "";
                // status holds data[4] as two uppercase hex digits, so only a status byte of 0x07
                // adds a payload.
                if (status == "07")
                {
                    int epc = data[5];
                    // The byte is written in decimal, e.g. 0x1A gives "26", unlike the hex fields
                    // around it.
                    rerurn = epc + "";
                }
                sendata = dev + "," + data[offset + 1].ToString("X2") + "," + data[offset + 3].ToString("X2") + ",1," + status + "," + rerurn;
            }
            catch
            {
                sendata = dev + "," + ByteAt(data, offset + 1, "X") + "," + ByteAt(data, offset + 3, "X2") + ",-2";
            }
            cmd.SendMsgToCallBackMethod(sendata);
        }

        private static string ByteAt(byte[] data, int index, string format)
        {
            // Returns an empty string for a null array or an out-of-range index, which leaves an
            // empty field between commas.
            return (data != null && index >= 0 && index < data.Length) ? data[index].ToString(format) : "";
        }
    }
}

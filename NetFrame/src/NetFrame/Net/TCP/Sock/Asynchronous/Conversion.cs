using System;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// Byte and text conversions shared by the parsers. Multi-byte numbers are big-endian, as the
    /// readers send them.
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// Big-endian and unsigned: {0x10, 0x36} gives 4150.
        /// </summary>
        public static int BytesToInt(byte[] bytes)
        {
            int value = 0;
            for (int i = 0; i < bytes.Length; i++)
            {
                value = (value << 8) | bytes[i];
            }
            return value;
        }

        /// <summary>
        /// Four bytes, big-endian: {0, 0, 0x01, 0x02} gives 258.
        /// </summary>
        public static int bytesToInt(byte[] bytes)
        {
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }

        /// <summary>
        /// Four bytes, big-endian, the inverse of bytesToInt.
        /// </summary>
        public static byte[] intToBytes(int value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        //字节数组转HEX十六进制字符串
        public static string byteToHexStr(byte[] bytes)
        {
            return AsyncSocketTCPClient.byteToHexStr(bytes);
        }

        /// <summary>
        /// Same text as byteToHexStr, for callers that parse it back as a number.
        /// </summary>
        public static string byteToHexStrs(byte[] bytes)
        {
            return AsyncSocketTCPClient.byteToHexStr(bytes);
        }

        /// <summary>
        /// The EPC form: {0x30, 0x08} gives "30-08", and null or empty gives "".
        /// </summary>
        public static string byteToHexStr_EPC(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return "";
            }
            return BitConverter.ToString(bytes);
        }

        public static string NowTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// Each hex digit becomes four binary digits plus a space: "A3" gives "1010 0011 ".
        /// </summary>
        public static string HexString2BinString(string hexString)
        {
            return ScrambleTag.HexString2BinString(hexString);
        }

        /// <summary>
        /// Spaces are removed first, so "A1 B2" and "A1B2" both give {0xA1, 0xB2}. Text that is not
        /// hex, or of odd length, throws.
        /// </summary>
        public static byte[] strToToHexByte(string hexString)
        {
            return ScrambleTag.strToToHexByte(hexString);
        }
    }
}

/*
 * Reorders four 4-byte EPC groups into 16 bytes and asks a native library whether they match a
 * given K5K6 pair. On a match, the hex of the first 12 bytes is stored as a key next to the hex of
 * all 16 in the static TagList. FilterDataAlgorithm later replaces any data whose hex equals a
 * stored key with the stored 16 bytes. Other members call the native library for the K5K6 pair and
 * a 16-byte transform, time a per-client handshake, and convert between bytes, hex and binary
 * strings. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    public class ScrambleTag
    {
        #region 变量
        /// <summary>
        /// Seeded from a new Guid's hash; used by GetD1234.
        /// </summary>
        public static Random r = new Random(Guid.NewGuid().GetHashCode());//随机数
        /// <summary>
        /// [,0]=HexEPC
        /// [,1]=StrSourceEPC
        /// </summary>
        public static string[,] TagList = new string[99999, 2];

        /// <summary>
        /// Number of filled TagList rows; lookups scan only rows 0 to WriteTagIndex-1.
        /// </summary>
        public static int WriteTagIndex = 0;       //当前读卡数量

        public static string LoadPath = "@" + Environment.CurrentDirectory + "\\ScrambleTag.dll";
        /// <summary>
        /// Shared by every ShakeHands: the first handshake to run its full time clears it and
        /// leaves its client alone, and each later one sets its client's isScrambleTag to false.
        /// </summary>
        public static bool isFirst = true;

        /// <summary>
        /// 1024 is only the starting capacity; the list grows beyond it.
        /// </summary>
        public static List<ShakeHands> DetectionClients = new List<ShakeHands>(1024);
        public class ShakeHands
        {
            public AsyncSocketState _clients;
            public byte[] Fn;
            public bool isStop = false;
            public ShakeHands(AsyncSocketState clients)
            {
                _clients = clients;
            }
            /// <summary>
            /// Waits up to 200 × 25 ms = 5000 ms, checking isStop between sleeps. A stop within
            /// that time ends the wait early and resets isStop so the object can run again;
            /// otherwise the isFirst rule decides what happens to the client's flag.
            /// </summary>
            public void DetectionMethod()
            {
                for (int i = 0; i < 200; i++)  //5000毫秒的握手时间,判断出质量差的扰乱标识
                {
                    System.Threading.Thread.Sleep(25);
                    if (isStop)
                    {
                        isStop = false;
                        return;
                    }
                }
                if (!isStop)
                {
                    if (isFirst)  //加载第一个特殊标签
                    {
                        isFirst = false;
                    }
                    else _clients.isScrambleTag = false;
                }
            }
        }
        #endregion

        #region 动态库调用

        /// <summary>
        /// Native functions loaded from a fixed path with the C calling convention. They take raw
        /// pointers, so the managed wrappers pin their arrays with fixed for the length of each
        /// call.
        /// </summary>
        [DllImport("C:/ScrambleTag.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WriteDataAlgorithm(IntPtr SourceAddress, IntPtr Address);
        [DllImport("C:/ScrambleTag.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetScrambleTag(IntPtr K5K6Ptr, IntPtr Addresss);
        [DllImport("C:/ScrambleTag.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetK5K6Data(IntPtr EPCAddress, IntPtr K5K6Address);

        #endregion

        #region 客户查表匹配过滤算法

        /// <summary>
        /// Returns the stored 16-byte source when the data's hex equals a key in TagList, and the
        /// input array itself otherwise; for example, 12 bytes stored as a key by GetScrambleTag
        /// come back as their 16 source bytes.
        /// </summary>
        public static byte[] FilterDataAlgorithm(byte[] filterdata)
        {
            string IndexK5K6 = GetFilterType(filterdata);
            if (IndexK5K6 != "-1")   //存在扰乱标记,可能是查表匹配
            {
                string Data = ScrambleTag.TagList[int.Parse(IndexK5K6), 1];
                byte[] DataSouce = strToToHexByte(Data);  //原版Tid数据
                return DataSouce;
            }
            else return filterdata;
        }
        #endregion 

        #region 客户自主算法
        /// <summary>
        /// 自主扰动算法
        /// </summary>
        public static byte[] WriteDataAlgorithm(byte[] SourceData)   //要扰动的原码
        {
            // The native call writes into this 16-byte buffer; if the call throws, the buffer is
            // returned unfilled.
            byte[] Address = new byte[16];  //扰动录码
            try
            {
                unsafe
                {
                    fixed (byte* SourceAddress = SourceData)
                    {
                        IntPtr pSourceAddress = new IntPtr(SourceAddress);
                        fixed (byte* ADdress = Address)
                        {
                            IntPtr pAddress = new IntPtr(ADdress);
                            WriteDataAlgorithm(pSourceAddress, pAddress);
                        }
                    }
                }
            }
            catch (Exception)
            {
               
            }
            return Address;
        }

        #endregion

        #region 客户自主(K5K6匹配需要传入完整24位参数)
        /// <summary>
        /// K5K6匹配算法
        /// </summary>
        public static string GetScrambleTag(byte[] K5K6, byte[] EPC_Group1, byte[] EPC_Group2, byte[] EPC_Group3, byte[] EPC_Group4)
        {
            // Interleaves the groups in a fixed order: for example, byte 0 is group 1's first byte
            // and byte 1 is group 3's second. Each group must have at least 4 bytes.
            byte[] Data = new byte[] { EPC_Group1[0], EPC_Group3[1], EPC_Group3[2], EPC_Group2[0], EPC_Group3[0], EPC_Group1[1], EPC_Group2[1], EPC_Group3[3], EPC_Group4[0], EPC_Group2[2], EPC_Group1[2], EPC_Group4[3], EPC_Group2[3], EPC_Group4[1], EPC_Group4[2], EPC_Group1[3] };
            string HexEPC24 = byteToHexStr(Data);
            int matchResult = 99;
            unsafe
            {
                fixed (byte* EPC_Address = Data)
                {
                    IntPtr pEPC_ADdress = new IntPtr(EPC_Address);

                    fixed (byte* K5K6_Address = K5K6)
                    {
                        IntPtr pK5K6_Address = new IntPtr(K5K6_Address);

                        matchResult = GetScrambleTag(pK5K6_Address, pEPC_ADdress);
                    }
                }
            }
            // On a match, the first 12 reordered bytes (24 hex digits) become the key, and the 32
            // hex digits of all 16 bytes are stored as its source; the caller gets the key as
            // dashed pairs.
            if (matchResult == 0)   //匹配成功,存表显示
            {
                byte[] datas = new byte[12];
                Array.Copy(Data, 0, datas, 0, 12);

                string dashedKey = "";
                string hexKey = byteToHexStr(datas);
                for (int i = 0; i < 12; i++)
                {
                    dashedKey += hexKey.Substring(i * 2, 2) + "-";
                }
                // Removes the trailing dash, so 12 pairs give 11 dashes.
                dashedKey = dashedKey.Substring(0, dashedKey.Length - 1);
                string HexKey24 = dashedKey.Replace("-", "");

                ScrambleTag.AddScrambleTagList(HexKey24, HexEPC24);  //添加24位表
                return dashedKey;   //输出12
            }
            else
            {
                // Without a match, all 16 bytes come back as dashed hex pairs and keep the
                // trailing dash, for example "01-02-…-10-".
                string dashedEpc = "";
                for (int i = 0; i < 16; i++)
                {
                    dashedEpc += HexEPC24.Substring(i * 2, 2) + "-";
                }
                return dashedEpc;
            }
        }
        #endregion

        #region 客户公共算法
        /// <summary>
        /// Skips a key already present among the filled rows, so each key keeps its first source. A
        /// new key goes in row WriteTagIndex, with dashes removed from its source.
        /// </summary>
        public static void AddScrambleTagList(string HexEPC, string StrSourceEPC)
        {
            bool IsHave = false;
            for (int i = 0; i < ScrambleTag.WriteTagIndex; i++)
            {
                if (ScrambleTag.TagList[i, 0] == HexEPC)
                {
                    IsHave = true;
                    break;
                }
            }
            if (!IsHave)
            {
                ScrambleTag.TagList[ScrambleTag.WriteTagIndex, 0] = HexEPC;
                ScrambleTag.TagList[ScrambleTag.WriteTagIndex, 1] = StrSourceEPC.Replace("-", "");
                ScrambleTag.WriteTagIndex++;
            }
        }
        #endregion

        #region  检测K5K6
        public static byte[] GetD1234()
        {
            byte[] d1234 = new byte[4];
            // Next(1, 0xff) returns 1 to 254, so no byte is 0 or 255.
            d1234[0] = (byte)ScrambleTag.r.Next(1, 0xff);
            d1234[1] = (byte)ScrambleTag.r.Next(1, 0xff);
            d1234[2] = (byte)ScrambleTag.r.Next(1, 0xff);
            d1234[3] = (byte)ScrambleTag.r.Next(1, 0xff);
            return d1234;
        }
        /// <summary>
        /// 检测K5K6
        /// </summary>
        public static byte[] GetK5K6(string epc)
        {
            // The native call runs only when the input holds at least 16 bytes of hex, so shorter
            // input returns this 2-byte array unfilled; hex that fails to parse gives null.
            byte[] k5k6 = new byte[2];
            try
            {
                byte[] epc_ = strToToHexByte(epc.Replace("-", ""));
                if (!(epc_.Length < 16))
                {
                    unsafe
                    {
                        fixed (byte* epc_add = epc_)
                        {
                            IntPtr pEPC_ADdress = new IntPtr(epc_add);
                            fixed (byte* K5K6_Address = k5k6)
                            {
                                IntPtr pK5K6_Address = new IntPtr(K5K6_Address);
                                GetK5K6Data(pEPC_ADdress, pK5K6_Address);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return k5k6;
        }

        #endregion

        #region 检测扰乱索引
        /// <summary>
        /// Returns the matching row index as text, or "-1" when no filled row matches;
        /// FilterDataAlgorithm parses the index back into a number.
        /// </summary>
        public static string GetFilterType(byte[] filterdata)
        {
            string IsFind = "-1";

            string HexString = byteToHexStr(filterdata);
            for (int i = 0; i < ScrambleTag.WriteTagIndex; i++)
            {
                if (TagList[i, 0] == HexString)
                {
                    IsFind = i.ToString();
                    break;
                }
            }
            return IsFind;   //返回当前查表的索引
        }
        #endregion


        #region 二进制转16进制
        /// <summary>
        /// Reads 8 binary digits at a time into one two-digit hex pair; for example
        /// "0000101011111111" gives "0AFF". Trailing digits that do not fill a group of 8 are
        /// ignored.
        /// </summary>
        public static string Bin2StringToHexString(string Bin2String)
        {
            string HexString = "";
            int strLen = Bin2String.Length / 8;
            string onebiString = "";
            string hexUnit = "";
            for (int i = 0; i < strLen; i++)
            {
                onebiString = Bin2String.Substring(i * 8, 8);
                hexUnit = string.Format("{0:X}", Convert.ToInt64(onebiString, 2));
                if (hexUnit.Length == 1) hexUnit = "0" + hexUnit;
                HexString = HexString + hexUnit;
            }
            return HexString;
        }

        #endregion

        #region 转16进制
        /// <summary>
        /// Same output as ComSR.byteToHexStr; for example {0x0A, 0xBB} gives "0ABB".
        /// </summary>
        public static string byteToHexStr(byte[] bytes)
        {
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += bytes[i].ToString("X2");
                }
            }
            return returnStr;
        }
        public static string byteToHexStr(byte bytes)
        {
            string returnStr = "";
            returnStr += bytes.ToString("X2");
            return returnStr;
        }
        /// <summary>
        /// Removes spaces and reads two hex digits per byte, for example "0A FF" gives {0x0A,
        /// 0xFF}; a pair that is not hex throws FormatException.
        /// </summary>
        internal static byte[] strToToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
                hexString += " ";
            byte[] returnBytes = new byte[hexString.Length / 2];
            for (int i = 0; i < returnBytes.Length; i++)
                returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
            return returnBytes;
        }
        #endregion
        #region 转2进制
        /// <summary>
        /// Writes each hex digit as four binary digits followed by a space. The digit's value is
        /// written in base 2, read back as a decimal number and zero-padded to 4 places: for
        /// example 'A' gives 10, then "1010", and '1' gives 1, then "0001 ".
        /// </summary>
        internal static string HexString2BinString(string hexString)
        {
            string returnBinString = string.Empty;  //返回的二进制字符
            string hexPerChar = hexString;
            for (int i = 0; i < hexPerChar.Length; i++)
            {
                char c = hexPerChar[i];
                int d = Convert.ToInt32(c.ToString(), 16);
                int e = int.Parse(Convert.ToString(d, 2));
                returnBinString += string.Format("{0:d4} ", e);
            }
            return returnBinString;
        }
        #endregion
    }
}

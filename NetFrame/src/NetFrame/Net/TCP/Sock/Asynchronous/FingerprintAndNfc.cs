/*
 * Decodes replies that a networked device relays from an attached fingerprint module or RF card
 * reader, and turns each one into comma-separated text for cmd.SendMsgToCallBackMethod, usually
 * starting with the device ID and hex command bytes. Get_ThroughData_Respond strips the outer
 * frame and routes by byte 3: fingerprint payloads go to Save_FIN, card-reader payloads go to
 * Save_NFC, and a few reader control replies are formatted on the spot. Fingerprint transfers that
 * span several frames (user files, templates and the all-user export) are rebuilt across calls in
 * instance fields and flags. Frames of one transfer must therefore reach the same instance, in
 * order. Template download also sends acknowledgements back through cmd.PackSelector and
 * reader.Send, and template upload sends queued data in chunks.
 */
using System;
using System.Text;
using NetFrame;
using UHFReader;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    public class FingerprintAndNfc
    {
		/// <summary>
		/// Used to send acknowledgements and upload chunks back to the device, and read for
		/// LastCmdByte and the upload queue.
		/// </summary>
		public Reader reader;
		/// <summary>
		/// Builds outgoing packets with PackSelector and receives every decoded text message.
		/// </summary>
		public Command cmd;

		/// <summary>
		/// Reassembly buffer for a user file that spans several frames, sized from the first
		/// frame's length field; UserDataLen is its fill level and IsRecvUser marks a transfer in
		/// progress.
		/// </summary>
		public byte[] UserData;
		/// <summary>
		/// Payload part of the finished user file, copied out of UserData from offset 26.
		/// </summary>
		public byte[] userdata;

		/// <summary>
		/// Reassembly buffer for a template download; it starts as a copy of the first frame and is
		/// regrown once the header's total length is known.
		/// </summary>
		public byte[] TempData;
		/// <summary>
		/// Concatenated template payload with the per-subpackage headers removed, filled when the
		/// download completes.
		/// </summary>
		public byte[] tempdata;
		
		/// <summary>
		/// Buffer for the all-user export, with RecvUserIndex as its fill level; IsRecvAllUser
		/// routes later frames to MD_LOAD_USER_X.
		/// </summary>
		private byte[] RecvAllUser;
		

		private byte[] NFC_Data = new byte[20 + 79];//一帧NFC接收数据的最大长度为99
		/// <summary>
		/// Count of bytes added to NFC_Data since the last clear; CheckNFCData refuses data that
		/// would go past the buffer end.
		/// </summary>
		private int nfc_write_num = 0;

		private int UserDataLen = 0; 
		private bool IsRecvUser = false;
		/// <summary>
		/// Bytes of the template stored so far; zero means the next template frame starts a new
		/// download.
		/// </summary>
		public int TempDataLen = 0;
		public bool IsRecvTemp = false;
		/// <summary>
		/// Running end offset of the subpackage payloads seen so far; it decides when the next
		/// acknowledgement may be sent.
		/// </summary>
		public int TempSize = 0;
		/// <summary>
		/// Subpackage count from header byte 15; NowSubcontract counts the acknowledgements already
		/// sent.
		/// </summary>
		public int TotalSubcontract = 0;
		public int NowSubcontract = 0;
		/// <summary>
		/// Full expected template size; it stays zero until at least 26 bytes have arrived.
		/// </summary>
		public int TempDataTotalLen = 0;

		/// <summary>
		/// Allows one acknowledgement per subpackage: it is cleared after sending and set again
		/// once the next subpackage's size has been read.
		/// </summary>
		public bool IsSendOkToModule = true;
		private int RecvUserIndex = 0;
		private bool IsRecvAllUser = false;

		public FingerprintAndNfc(Reader reader, Command cmd)
		{
			this.reader = reader;
			this.cmd = cmd;
		}
	
		/// <summary>
		/// 收到[透传]指令的应答，即接收来自指纹模块或射频读卡器返回的数据
		/// </summary>
		/// <param name="data"></param>
		/// <param name="offset"></param>
		/// <param name="len"></param>
		/// <param name="clientstate"></param>

		public void Get_ThroughData_Respond(byte[] data, int offset, int len, AsyncSocketState clientstate)
		{
			string sReader = "";
			string devID = "";
			byte[] _ThroughData = new byte [2];
			  // The catch turns a failure inside the switch into a message that carries the
			  // exception text instead of a parsed result.
			  try {
				devID = (clientstate.dev);
				// Byte 3 selects the source: 1 is the fingerprint module, 4 is the card reader,
				// and the other cases are reader control replies formatted here.
				switch (data[3])
				{
					case 1://指纹模块 
						// With a device ID set, the payload starts at byte 5 and the last 10 bytes
						// are dropped; without one only 3 are dropped. For example, a 40-byte
						// frame yields bytes 5..29 (25 bytes) with an ID, or bytes 5..36 (32
						// bytes) without.
						if (clientstate.dev != "")
						{
							_ThroughData = new byte[data.Length - 15];
							Array.Copy(data, 5, _ThroughData, 0, _ThroughData.Length);
						}
						else
						{
							_ThroughData = new byte[data.Length - 8];
							for (int i = 0; i < (data.Length - 8); i++)
							{
								_ThroughData[i] = data[i + 5];
							}
						}


						Save_FIN(_ThroughData, clientstate, devID);
						break;

					case 4://射频读卡器

						// Same slicing as the fingerprint case, copied byte by byte.
						if (clientstate.dev != "")
						{
							_ThroughData = new byte[data.Length - 15];
							for (int i = 0; i < (data.Length - 15); i++)
							{
								_ThroughData[i] = data[i + 5];
							}
						}
						else
						{
							_ThroughData = new byte[data.Length - 8];
							for (int i = 0; i < (data.Length - 8); i++)
							{
								_ThroughData[i] = data[i + 5];
							}
						}
						

						Save_NFC(_ThroughData, clientstate, devID);
					
						break;


					//射频读卡器S50控制指令
					case 0x10://进入或退出射频模式
						// Control replies report the device ID, byte 1, byte 3 and byte 5, each as
						// two hex digits.
						sReader = devID + ',' + data[1].ToString("X2") + "," + data[3].ToString("X2") + "," + data[5].ToString("X2");
						break;
					case 0xAD://读射频卡1次,1次最多读卡2张

						sReader = devID + ',' + data[1].ToString("X2") + "," + data[3].ToString("X2") + "," + data[5].ToString("X2");
						break;
					case 0xA0://MF系列射频卡基本操作-寻卡
						sReader = devID + ',' + data[1].ToString("X2") + "," + data[3].ToString("X2") + "," + data[5].ToString("X2");
						break;

					case 0xA1://MF系列射频卡基本操作-登陆扇区
	
							// Bytes 5 and 6 become bit strings: each byte's two hex digits go
							// through Conversion.HexString2BinString and the spaces are removed.
							// Bytes 7, 9, 10 and 12 are sent as decimal numbers.
							string sActive = Conversion.HexString2BinString(data[5].ToString("X2")).Replace(" ", "");
							string sClock = Conversion.HexString2BinString(data[6].ToString("X2")).Replace(" ", "");
							string sType = data[7].ToString();
							string sUID = data[9].ToString();
							string sUIDLen = data[10].ToString();
							string sAddTime = data[12].ToString();

							sReader = devID + ',' + data[1].ToString("X2") + "," + data[3].ToString("X2") + "," + sActive + "," + sClock + "," + sType + "," + sUID + "," + sUIDLen + "," + sAddTime; 
						break;
				}

			}
			catch (Exception exp) {
				sReader = devID + ',' + data[1].ToString("X2") + "," + data[3].ToString("X2") + "," + exp.ToString();
			}
			// For cases 1 and 4, sReader is still empty here, so an empty message follows whatever
			// the handlers sent; an unlisted byte 3 also yields an empty message.
			cmd.SendMsgToCallBackMethod(sReader);
		}

		#region NFC卡片操作
		/// <summary>
		/// 保存射频读卡器的数据
		/// </summary>
		/// <param name="data"></param>
		/// <param name="clientstate"></param>
		/// <param name="devID"></param>
		public void Save_NFC(byte[] data, AsyncSocketState clientstate, string devID)
		{
			// First looks for a frame that starts with NFCHead; if none checks out, it searches
			// the same buffer again for one that starts with ERROR.
			bool checkok = CheckNFCData(data, clientstate, devID, NFCTypes.NFCHead);//检查NFC数据的和校验
			if (!checkok)
			{
				// The bytes are in the buffer already, so the second look adds none.
				checkok = CheckNFCData(new byte[0], clientstate, devID, NFCTypes.ERROR);//检查NFC数据的和校验
			}

			// Handled or not, the reply leaves nothing in the buffer for the next one.
			Array.Clear(NFC_Data, 0, NFC_Data.Length);//清空接受到的数据
			nfc_write_num = 0;
		}

		/// <summary>
		/// Appends data to NFC_Data, then tries to cut one frame starting at the first CheckHead
		/// byte. Byte 2 of the frame is its length n, the frame is 5 + n bytes long, and its last
		/// byte must equal the XOR of all the others. On success the frame goes to NFC_Respond and
		/// true is returned. Too much data, no head, a short buffer, a bad XOR or any exception all
		/// give false.
		/// </summary>
		public bool CheckNFCData(byte[] data, AsyncSocketState clientstate, string devID, byte CheckHead)
		{
			bool checkok = false;
			try
			{
				// Rejects the whole chunk, storing none of it, when it would not fit in the
				// 99-byte buffer.
				if (data.Length > NFC_Data.Length - nfc_write_num)
				{
					return false;
				}
				Array.Copy(data, 0, NFC_Data, nfc_write_num, data.Length);
				nfc_write_num += data.Length;

				// The first occurrence wins; later bytes equal to CheckHead are not considered.
				int index = Array.IndexOf(NFC_Data, CheckHead);//找数据头索引
				if (index != -1 && index + 2 < NFC_Data.Length)
				{
					int num = NFC_Data[index + 2];
					// Example: a head at index 0 with byte 2 = 4 needs 9 bytes; bytes 0..7 are
					// XORed and compared with byte 8.
					if (NFC_Data.Length - index >= (5 + num))
					{

						byte[] new_data = new byte[5 + num];
						Array.Copy(NFC_Data, index, new_data, 0, new_data.Length);

						if (new_data[new_data.Length - 1] == GetXOR(new_data))
						{
							nfc_write_num -= new_data.Length;
							NFC_Respond(new_data, clientstate, devID);
							checkok = true;
						}
					}
				}

			}
			catch
			{

			}
			return checkok;
		}
		/// <summary>
		/// 打印返回的射频读取器的数据
		/// </summary>
		/// <param name="data"></param>
		public void NFC_Respond(byte[] data, AsyncSocketState clientstate, string devID)
		{
			// Byte 3 of the checked frame is the command code; unlisted codes produce no message.
			switch (data[3])
			{
				case NFCTypes.ReadTags:
					GET_ReadTags(data, clientstate, devID);
					break;
				case NFCTypes.Authenticate:
					GET_Authenticate(data, clientstate, devID);
					break;
				case NFCTypes.ReadBlock:
					GET_ReadBlock(data, clientstate, devID);
					break;
				case NFCTypes.WriteBlock:
					GET_WriteBlock(data, clientstate, devID);
					break;
			}
		}


		/// <summary>
		/// NFC射频标签操作-读卡应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_ReadTags(byte[] data,AsyncSocketState clientstate,string devID)
		{
			string sTagContext = "";
			string sReader = "";
			string sTagDataLen = "";
			string sTagUUIDLen = "";
			try
			{
				// Byte 0 separates success (NFCHead) from failure (ERROR); any other head leaves
				// the message empty, but it is still sent.
				if (data[0] == NFCTypes.NFCHead)//读卡信息正确 
				{
					// Bytes 4 and 5 form the data length as four hex digits. Byte 7 gives how many
					// bytes from offset 8 make up the tag content; for example, byte 7 = 4 takes
					// bytes 8..11.
					sTagDataLen = data[4].ToString("X2") + data[5].ToString("X2");
					sTagUUIDLen = data[6].ToString("X2");
					for (int i = 8; i < (8 + data[7]); i++)
					{
						sTagContext += data[i].ToString("X2");
					}

					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + "," + sTagContext + "," + sTagDataLen + "," + sTagUUIDLen;
				}
				else if (data[0] == NFCTypes.ERROR)//命令不成功
				{
					// On failure, byte 4 is appended in hex after the command byte.
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + "," + data[4].ToString("X2");
				}
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}

		/// <summary>
		/// NFC射频标签操作-模块验证卡应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_Authenticate(byte[] data, AsyncSocketState clientstate, string devID)
		{
			
			string sReader = "";
			try
			{
				if (data[0] == NFCTypes.NFCHead)
				{
					
					// Success carries no payload, so the message ends with a bare comma.
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + ",";
				}
				else if (data[0] == NFCTypes.ERROR)//命令不成功
				{
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + "," + data[4].ToString("X2") ;
				}
			}
			catch
			{ 
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// NFC射频标签操作-读取标签
		/// </summary>
		/// <param name="data"></param>
		public void GET_ReadBlock(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sReadValue = "";
			try
			{
				if (data[0] == NFCTypes.NFCHead)
				{ 
					// Byte 2 is the frame's length field n, so the block data is bytes 4..3+n,
					// just before the XOR byte. For example, n = 16 copies bytes 4..19, and the
					// XOR byte sits at 20.
					int datelen = data[2];
					byte[] readData = new byte[datelen];
					for (int i = 0; i < datelen; i++)
					{
						readData[i] = data[i + 4];
					}
					// Removing the dashes makes the block arrive as one unbroken hex string.
					sReadValue = Conversion.byteToHexStr(readData);
					sReadValue = sReadValue.Replace("-","");
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + "," + sReadValue;
				}
				else if (data[0] == NFCTypes.ERROR)//命令不成功
				{
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + "," + data[4].ToString("X2");
				}
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// NFC射频标签操作-写卡
		/// </summary>
		/// <param name="data"></param>
		public void GET_WriteBlock(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				if (data[0] == NFCTypes.NFCHead)
				{
					
					// As in GET_Authenticate, success carries no data.
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + ",";
				}
				else if (data[0] == NFCTypes.ERROR)//命令不成功
				{
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[3].ToString("X2") + "," + data[4].ToString("X2");
				}
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		#endregion






		#region ★★★★★★★★★★★★★★★★【解析数据_应答】★★★★★★★★★★★★★★
		#region 对 指令字1=C4 CMD_THROUGH ( 透传 ) 的解析
		/// <summary>
		/// 保存【指纹模块】应答内容
		/// </summary>
		/// <param name="data"></param>
		/// <param name="clientstate"></param>
		/// <param name="devID"></param>
		public void Save_FIN(byte[] data, AsyncSocketState clientstate, string devID)
		{
			// Byte 1 is the module command. While a user-file or template transfer is open, every
			// frame goes to that transfer whatever its byte 1 holds, because continuation frames
			// are routed by the flag and not by their content.
			if (data[1] == FinTypes.MD_RU_FILE_X || IsRecvUser)
			{
				//获取用户数据
				FIN_UserData(data, clientstate, devID);
			}
			else if (data[1] == FinTypes.MD_RT_FILE_X || IsRecvTemp)
			{
				//发送模板
				FIN_Template(data, clientstate, devID);
				// A template-command frame with zero in both length bytes and the end marker at
				// byte 12 closes the transfer; such a frame must be at least 13 bytes long.
				if (data[1] == FinTypes.MD_RT_FILE_X && data[2] == 0x00 && data[3] == 0x00 && data[12] == FinTypes.FinEnd)
				{
					IsRecvTemp = false;
				}
			}
			else
			{
				//应答一帧数据
				FIN_Respond(data, clientstate, devID);
			}
		
		}
		#region 模块应答是 指纹模板、用户数据
		/// <summary>
		/// 获取用户数据
		/// </summary>
		/// <param name="data"></param>
		public void FIN_UserData(byte[] data, AsyncSocketState clientstate, string devID)
		{
			// UserDataLen 0 means no transfer is open, so this frame is taken as the header.
			if (UserDataLen == 0)
			{
				// A zero in byte 2 skips the frame and opens no transfer.
				if ((data[2] & 0xff) != 0x00)
				{
					int i = 0;
					byte[] _DataLen = new byte[4];
					_DataLen[i++] = data[2];
					_DataLen[i++] = data[3];

					// Bytes 2 and 3 give the payload length (byte 2 is the low byte on a
					// little-endian machine), and 4 + 13 + 13 bytes are added. For example, 0x38
					// in byte 2 and 0 in byte 3 gives 56 + 30 = 86 bytes.
					UserData = new byte[BitConverter.ToInt32(_DataLen, 0) + 4 + 13 + 13];
					if (data.Length > UserData.Length)
					{
						// A first frame larger than the whole file is dropped, and no transfer
						// opens.
						return;
					}
					Array.Copy(data, 0, UserData, UserDataLen, data.Length);
					UserDataLen += data.Length;
					IsRecvUser = true;


				}
			}
			else
			{
				if (UserDataLen < UserData.Length)
				{
					// A frame that would overflow the buffer ends the transfer, and the partial
					// data is discarded.
					if (data.Length > UserData.Length - UserDataLen)
					{
						UserDataLen = 0;
						IsRecvUser = false;
						return;
					}
					Array.Copy(data, 0, UserData, UserDataLen, data.Length);
					UserDataLen += data.Length;
				}
			}
			// The file is complete only when the buffer is exactly full.
			if (IsRecvUser && UserDataLen == UserData.Length)
			{
				string ReplyData = "";
				ReplyData = devID + "," + UserData[0].ToString("X2") + "," + UserData[1].ToString("X2");
				byte[] _userdataLen = new byte[4];
				_userdataLen[0] = UserData[2];
				_userdataLen[1] = UserData[3];

				userdata = new byte[BitConverter.ToInt32(_userdataLen, 0)];
				// The payload begins after the first 26 bytes.
				Array.Copy(UserData, 26, userdata, 0, userdata.Length);
				// Each user record is 28 bytes; in the 86-byte example, (86 - 26 - 4) / 28 = 2
				// records.
				int count = (UserData.Length - 26 - 4) / 28;
				string[] tempstr = new string[count];
				ReplyData = ReplyData + "," + count.ToString();
				for (int j = 0; j < count; j++)
				{
					byte[] tempdata = new byte[28];
					Array.Copy(userdata, j * 28, tempdata, 0, tempdata.Length);
					// Each record is sent as its first byte in decimal, followed by all 28 bytes
					// in hex.
					tempstr[j] = "," + tempdata[0] + "," + Conversion.byteToHexStr(tempdata).Replace("-", "");
					ReplyData += tempstr[j];
				}
				// Resetting both fields lets the next MD_RU_FILE_X frame open a new transfer.
				UserDataLen = 0;
				IsRecvUser = false;
				cmd.SendMsgToCallBackMethod(ReplyData);
			}
		}
		/// <summary>
		/// 下载模板
		/// </summary>
		/// <param name="data"></param>
		public void FIN_Template(byte[] data, AsyncSocketState clientstate, string devID)
		{
			
			
			try
			{
				// The first frame resets all progress counters and opens the transfer; its total
				// size is only known later.
				if (TempDataLen == 0)
				{

					IsSendOkToModule = true;
					TempDataTotalLen = NowSubcontract = TotalSubcontract = TempSize = 0;
					TempData = new byte[data.Length];
					Array.Copy(data, 0, TempData, TempDataLen, data.Length);
					TempDataLen += data.Length;
					IsRecvTemp = true;
			
				}
				else
				{
					int replood = 0;
					// Once at least 26 bytes exist, the header fields can be read. Byte 15 is the
					// subpackage count T and bytes 2..3 are the payload length L, so the full size
					// is L + 13 + 17T. For example, L = 3340 and T = 2 give 3340 + 13 + 34 = 3387
					// bytes.
					if (TempDataLen + data.Length >= 26 && TempDataTotalLen == 0)
					{
					 
						byte[] tempByte = new byte[TempDataLen + data.Length];
						Array.Copy(TempData, 0, tempByte, 0, TempDataLen);
						Array.Copy(data, 0, tempByte, TempDataLen, data.Length);
						TotalSubcontract = tempByte[15];
						TempDataTotalLen = BitConverter.ToInt32(new byte[] { tempByte[2], tempByte[3], 0x00, 0x00 }, 0) + 13 + 4 * TotalSubcontract + 13 * TotalSubcontract;
						TempData = new byte[TempDataTotalLen];
					
						Array.Copy(tempByte, 0, TempData, 0, tempByte.Length);
						TempDataLen = tempByte.Length;

						// Bytes 19..20 hold the first subpackage's size, which starts the running
						// TempSize.
						TempSize = BitConverter.ToInt32(new byte[] { TempData[19], TempData[20], 0x00, 0x00 }, 0);

						// replood marks that this frame is already merged, so the append step
						// below skips it.
						replood = 1;

					}

					if (TempDataLen < TempData.Length && replood == 0)
					{
						// A frame longer than the space left is cut to fit, so TempDataLen never
						// passes TempData.Length.
						if (TempDataLen + data.Length <= TempData.Length)
						{
							Array.Copy(data, 0, TempData, TempDataLen, data.Length);
							TempDataLen += data.Length;
						}
						else
						{
							Array.Copy(data, 0, TempData, TempDataLen, TempData.Length - TempDataLen);
							TempDataLen += TempData.Length - TempDataLen;
						}
					}
					// When the data reaches the end of the current subpackage and an
					// acknowledgement is allowed, a 13-byte reply is built. It holds the head, the
					// command, T at byte 2, the 1-based subpackage number at byte 4, the checksum
					// of bytes 0..10 at byte 11 and the end marker at byte 12.
					if (TempDataLen >= (TempSize + 13 + 13 * (NowSubcontract + 1)) && IsSendOkToModule == true)
					{
						byte[] _TempData = new byte[13];
						_TempData[0] = FinTypes.FinHead;
						_TempData[1] = FinTypes.MD_RT_FILE_X;
						_TempData[2] = (byte)TotalSubcontract;
						_TempData[4] = (byte)(NowSubcontract + 1);
						_TempData[10] = 0x83;
						_TempData[11] = GetCheckSum(_TempData);
						_TempData[12] = FinTypes.FinEnd;
						
						// The reply gets the prefix bytes 1 and 0 before packing, the same prefix
						// UploadTempData puts on its chunks.
						byte[] fingerTemp = new byte[15]; fingerTemp[0] = 1; fingerTemp[1] = 0;
						Array.Copy(_TempData, 0, fingerTemp, 2, 13);
						byte[] _T1 = cmd.PackSelector(clientstate, fingerTemp, 0x55);
						reader.Send(clientstate, _T1);//数据打包函数和发送数据函数要放在同一线程中

						string _stemp = Conversion.byteToHexStr(TempData);
						

						// Counting the acknowledgement and closing the gate keeps later frames
						// from sending a second reply for the same subpackage.
						NowSubcontract++;
						IsSendOkToModule = false;
					}
					// Before the first acknowledgement, the next header is looked for one
					// subpackage ahead, so _subContract is at least 1.
					int _subContract = NowSubcontract;
					if (NowSubcontract == 0) _subContract++;
					// Once the data passes the following 13-byte header, that header's size field
					// at offsets 6..7 is added to TempSize, and the gate reopens for the next
					// acknowledgement.
					if (TempDataLen > ((TempSize + 13) + 13 * (_subContract)+13))
					{
						int _Size = BitConverter.ToInt32(new byte[]{TempData[TempSize + 13 + 13 * (_subContract) + 6] ,
																TempData[TempSize + 13 + 13 * (_subContract) + 7],0x00,0X00},0);
						TempSize += _Size;
						IsSendOkToModule = true;
					}


				}
				// Completion needs the full size to be known and the buffer to be exactly full.
				if (TempDataLen == TempData.Length && TempDataTotalLen != 0)
				{
					int cou1 = 0;
					string ReplyData = "";
					ReplyData = devID + "," + TempData[0].ToString("X2") + "," + TempData[1].ToString("X2");
					byte[] _datelen = new byte[4];
					_datelen[0] = TempData[2]; _datelen[1] = TempData[3];
				 
					// tempdata holds only the L payload bytes, with the subpackage headers
					// removed.
					tempdata = new byte[BitConverter.ToInt32(_datelen, 0)];
					int num = 26;
					int j = 0;
					int _subincrease = 19;
					int _subincrease1 = 20;
					// Walks the subpackages: the payload starts at 26, its size is the two bytes
					// at 19..20 minus 4, and both the read position and the size offsets then
					// advance by that size + 17. For example, a first size field of 1674 copies
					// 1670 bytes from offset 26, and the next payload starts at 26 + 1687 = 1713.
					while (num < TempData.Length)
					{
						int _Size = BitConverter.ToInt32(new byte[] { TempData[_subincrease], TempData[_subincrease1], 0x00, 0x00 }, 0) - 4;
						Array.Copy(TempData, num, tempdata, j, _Size);
						j += _Size;
						num += _Size + 4 + 13;
						_subincrease += (5 + _Size + 4 + 6 + 2);
						_subincrease1 += (5 + _Size + 4 + 7 + 1);
					}
					// Records are 1670 bytes; for the 3387-byte example, (3387 - 13 - 8 - 26) /
					// 1670 = 2.
					int count = (TempData.Length - 13 - 4 * TotalSubcontract - 13 * TotalSubcontract) / 1670;
					string[] tempstr = new string[count];
					ReplyData = ReplyData + "," + count.ToString();
					// Each record is reported as its ID from bytes 2..3 in decimal, byte 4 in
					// decimal, then all 1670 bytes in hex.
					for (int i = 0; i < count; i++)
					{
						byte[] _tempByte = new byte[1670];
						Array.Copy(tempdata, i * 1670, _tempByte, 0, _tempByte.Length);
						if (_tempByte[5] == 0x01)
						{
							byte[] _id = new byte[4];
							_id[0] = _tempByte[2];
							_id[1] = _tempByte[3];
							string _strID = (BitConverter.ToInt32(_id, 0)).ToString();
							string _strInde = _tempByte[4].ToString();
							tempstr[i] = "," + _strID + "," + _strInde + "," + Conversion.byteToHexStr(_tempByte).Replace("-", "");
							ReplyData += tempstr[i];
						}
						else
						{
							byte[] _id = new byte[4];
							_id[0] = _tempByte[2];
							_id[1] = _tempByte[3];
							string _strID = (BitConverter.ToInt32(_id, 0)).ToString();
							string _strInde = _tempByte[4].ToString();
							string _strTempData = Conversion.byteToHexStr(tempdata).Replace("-", "");
							tempstr[i] = "," + _strID + "," + _strInde + "," + Conversion.byteToHexStr(_tempByte).Replace("-", "");
							ReplyData += tempstr[i];
					
							cou1 ++;

						}
					}
					// Resetting TempDataLen makes the next template frame start a new download.
					TempDataLen = 0;
					IsRecvTemp = false;
					
						
					
					cmd.SendMsgToCallBackMethod(ReplyData);
				}

			}
			catch(Exception exp)
			{
				string _exp = exp.ToString();
				// Any exception ends the download without sending a message.
				TempDataLen = 0;
				IsRecvTemp = false;
			}
			
		}
		#endregion
		#region 模块命令应答内容解析
		/// <summary>
		/// 模块命令应答内容解析
		/// </summary>
		/// <param name="data"></param>
		public void FIN_Respond(byte[] data, AsyncSocketState clientstate, string devID)
		{
			// Dispatches on command byte 1; an unlisted byte sends nothing from the switch.
			switch (data[1])
			{
				case FinTypes.MD_VERIFY_SCAN://1:N比对
					MD_VERIFY_SCAN(data, clientstate, devID);
					break;
				case FinTypes.MD_ENROLL_SCAN://注册指模
					MD_ENROLL_SCAN(data, clientstate, devID);
					break;
				case FinTypes.MD_IDENTIFY_FREE://取消指纹录入
					MD_IDENTIFY_FREE(data, clientstate, devID);
					break;
				case FinTypes.MD_ADD_USER://添加用户
					MD_ADD_USER(data, clientstate, devID);
					break;
				case FinTypes.MD_DISCONNECT://断开连接
					MD_DISCONNECT(data, clientstate, devID);
					break;
				case FinTypes.MD_READ_USER://读取用户信息
					MD_READ_USER(data, clientstate, devID);
					break;
				case FinTypes.MD_DELETE_USER://删除用户
					MD_DELETE_USER(data, clientstate, devID);
					break;
				case FinTypes.MD_DEL_ALL_USER://删除所有用户
					MD_DEL_ALL_USER(data, clientstate, devID);
					break;
				case FinTypes.MD_GET_TIME://下载时钟
					MD_GET_TIME(data, clientstate, devID);
					break;
				case FinTypes.MD_SET_TIME://上传时钟
					MD_SET_TIME(data, clientstate, devID);
					break;
				case FinTypes.MD_SYS_RP://查询指模
					MD_SYS_RP(data, clientstate, devID);
					break;
				case FinTypes.MD_DEL_TMP://删除模板
					MD_DEL_TMP(data, clientstate, devID);
					break;
				case FinTypes.MD_DEL_ALL_TMP://删除所有模板
					MD_DEL_ALL_TMP(data, clientstate, devID);
					break;

				case FinTypes.MD_WU_FILE_X://上传文件帧
					MD_WU_FILE_X(data, clientstate, devID);
					break;
				case FinTypes.MD_WT_FILE_X://下载文件帧结尾
					MD_WT_FILE_X(data, clientstate, devID);
					break;
				case FinTypes.MD_RESET://重启模块
					MD_RESET(data, clientstate, devID);
					break;
				case FinTypes.MD_LOAD_USER_X://导出所有用户
					MD_LOAD_USER_X(data, clientstate, devID);
					break;
			}
			// A frame with A0 in place was handled by its case already.
			if (IsRecvAllUser && data[1] != FinTypes.MD_LOAD_USER_X)
			{
				// While an export is open, frames without the export command byte are fed in as
				// raw continuation data.
				MD_LOAD_USER_X(data, clientstate, devID);
			}
		}

		/// <summary>
		///接收 查询指模_应答，重要辨别查询的问什么的消息
		/// </summary>
		/// <param name="data"></param>
		public void MD_SYS_RP(byte[] data, AsyncSocketState clientstate, string devID)
		{
			// The reply does not say which item was asked for, so reader.LastCmdByte, the last
			// query sent, picks the parser. It must still refer to this query when the reply
			// arrives, and unlisted values send nothing.
			switch (reader.LastCmdByte)
			{
				case FinTypes.FVersion://查询固件版本
					GET_FVersion(data, clientstate, devID);
					break;
				case FinTypes.SerialNumber://查询模块序列码号
					GET_SerialNumber(data, clientstate, devID);
					break;
				case FinTypes.ModuleID://查询模块ID号
					GET_ModuleID(data, clientstate, devID);
					break;
				case FinTypes.FinNumber://查询指纹数
					GET_FinNumber(data, clientstate, devID);
					break;
				case FinTypes.UserNumber://查询用户数
					GET_UserNumber(data, clientstate, devID);
					break;
				case FinTypes.CreateDay://查询创建日期
					GET_CreateDay(data, clientstate, devID);
					break;
				case FinTypes.WorkMode://查询工作模式
					GET_WorkMode(data, clientstate, devID);
					break;
			}

		}

		/// <summary>
		/// 查询固件应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_FVersion(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sVersion = "";
			try
			{
				// A payload is parsed only when byte 10 is 0x61; otherwise the value field is
				// empty, but byte 10 is still sent.
				if (data[10] == 0x61)
				{
					// Scans from the fourth-last byte down to byte 2 and keeps the non-zero bytes
					// as hex, so the collected text is in reverse byte order.
					for (int i = data.Length - 4; i > 1; i--)
					{
						if (data[i] != 0x00)
						{
							sVersion += data[i].ToString("X2");
						}
					}
					// The hex is turned back into bytes and decoded with Encoding.Default, then a
					// dot goes after the first two characters, so decoded text 102 becomes 10.2.
					// Fewer than two characters make Substring throw, which leaves the message
					// empty.
					byte[] b = Conversion.strToToHexByte(sVersion);
					sVersion = System.Text.Encoding.Default.GetString(b);
					sVersion = sVersion.Substring(0, 2) + '.' + sVersion.Substring(2, sVersion.Length - 2);
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.FVersion.ToString("X2") + "," + data[10].ToString("X2") + ',' + sVersion;
			}
			catch
			{

			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 获取模块序列码应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_SerialNumber(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sSerial = "";
			try
			{
				if (data[10] == 0x61)
				{
					// The serial is the 16 bytes at 13..28, decoded with Encoding.Default; a frame
					// shorter than 29 bytes throws, and an empty message is sent.
					byte[] tempdata = new byte[16];
					for (int i = 0; i < 16; i++)
					{
						tempdata[i] = data[i + 13];
					}
					sSerial = System.Text.Encoding.Default.GetString(tempdata);
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.SerialNumber.ToString("X2") + "," + data[10].ToString("X2") + ',' + sSerial;
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 查询ModuleID应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_ModuleID(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sModuleID = "";
			try
			{
				if (data[10] == 0x61)
				{
					// Only byte 2 is reported, as a decimal number; GET_FinNumber and
					// GET_UserNumber do the same.
					sModuleID = data[2].ToString();
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.ModuleID.ToString("X2") + "," + data[10].ToString("X2") + ',' + sModuleID;
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 获取FingerNumber应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_FinNumber(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sFinNumber = "";
			try
			{
				if (data[10] == 0x61)
				{
					sFinNumber = data[2].ToString();
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.FinNumber.ToString("X2") + "," + data[10].ToString("X2") + ',' + sFinNumber;
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 获取FinUserNumber应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_UserNumber(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sSerialNumber = "";
			try
			{
				if (data[10] == 0x61)
				{
					sSerialNumber = data[2].ToString();

				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.UserNumber.ToString("X2") + "," + data[10].ToString("X2") + ',' + sSerialNumber;
			}
			catch
			{
			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		///获取CreatDay应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_CreateDay(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sCreateDay = "";
			try
			{
				if (data[10] == 0x61)
				{
					// Each byte's hex digits are read as decimal, so 0x12 becomes 12, not 18. A
					// digit above 9 makes int.Parse throw, and the message stays empty. The year
					// is offset by 2000.
					int Year = int.Parse((data[4]).ToString("X2")) + 2000;
					int Month = int.Parse((data[3]).ToString("X2"));
					int Day = int.Parse((data[2]).ToString("X2"));

					sCreateDay = Year.ToString() + '-' + Month.ToString() + '-' + Day.ToString();

				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.CreateDay.ToString("X2") + "," + data[10].ToString("X2") + ',' + sCreateDay;

			}
			catch
			{

			}
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 查询设备工作模式应答
		/// </summary>
		/// <param name="data"></param>
		public void GET_WorkMode(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string sMode = "";
			try
			{
				if (data[10] == 0x61)
				{
					// Byte 2 values 0x30..0x32 map to mode names; any other value leaves the name
					// empty.
					switch (data[2])
					{
						case 0x30:
							sMode = "验证/脱机模式";
							break;
						case 0x31:
							sMode = "读头(图片)模式";
							break;
						case 0x32:
							sMode = "读头(模板)模式";
							break;
					}
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + FinTypes.WorkMode.ToString("X2") + "," + data[10].ToString("X2") + ',' + sMode;
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 1:N比对应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_VERIFY_SCAN(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{

				// Byte 2 is sent as a decimal count after byte 4 in hex; byte 10 is not checked
				// here.
				int IdCount = data[2];
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[4].ToString("X2") + "," + IdCount.ToString();


			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 注册指模应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_ENROLL_SCAN(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string ID = "";
			string sReader1 = "";

			try
			{
				// The ID from byte 2 is kept only when byte 10 is 0x61 or 0x62.
				if (data[10] == 0x62 || data[10] == 0x61)
				{
					ID = (data[2]).ToString();
				}

				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[4].ToString("X2") + "," + ID.ToString() + "," + data[10].ToString("X2");

				// A 26-byte frame holds two 13-byte replies. The second one's ID is at 13 + 2 = 15
				// and its byte 10 is at 13 + 10 = 23, and it is sent as a second message.
				if (data.Length == 26)
				{
					ID = (data[15]).ToString();

					sReader1 = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[4].ToString("X2") + "," + ID.ToString() + "," + data[23].ToString("X2");
				}
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
			if (sReader1 != "") cmd.SendMsgToCallBackMethod(sReader1);
		}
		/// <summary>
		/// 取消指纹录入应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_IDENTIFY_FREE(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string ID = "";
			try
			{
				if (data[10] == 0x61)
				{
					ID = (data[2]).ToString();
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + ID + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		///添加用户应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_ADD_USER(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{

				// This reply sends only bytes 0, 1 and 10; the disconnect, delete-all, set-time,
				// template-delete and reset replies use the same format.
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 断开连接应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_DISCONNECT(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{

				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");

			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 读取用户信息应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_READ_USER(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string ID = "";
			string UserName = "";
			try
			{
				if (data[10] == 0x61)
				{

					byte[] eno = new byte[2];
					eno[0] = data[14];
					eno[1] = data[13];
					// The user number is byte 14 (high) and byte 13 (low), read as hex text; for
					// example, 0x01 and 0x2C give 012C = 300.
					ID = Convert.ToInt32(Conversion.byteToHexStr(eno).Replace("-", ""), 16).ToString();

					byte[] name = new byte[8];
					for (int i = 0; i < 8; i++)
					{
						name[i] = data[i + 23];
					}
					// The name is the 8 bytes at 23..30 decoded with Encoding.Default; any zero
					// bytes among them are kept as characters.
					UserName = System.Text.Encoding.Default.GetString(name);
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2") + "," + ID + "," + UserName;
				}
				else
				{
					// When byte 10 is not 0x61, the ID and name stay empty, so the message ends
					// with two empty fields.
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2") + "," + ID + "," + UserName;
				}
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		///删除用户应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_DELETE_USER(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string ID = "";
			try
			{
				if (data[10] == 0x61)
				{
					ID = (data[2]).ToString();
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2") + "," + ID;
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		///  删除所有用户应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_DEL_ALL_USER(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 下载时钟应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_GET_TIME(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			string time = "";
			try
			{
				if (data[10] == 0x61)
				{
					// Unlike GET_CreateDay, the date and time bytes are plain binary, so 0x12
					// means 18. The date is at bytes 2..4 and the time at 13..15.
					int year = data[2] + 2000;
					int mouth = data[3];
					int day = data[4];
					int hour = data[13];
					int min = data[14];
					int second = data[15];
					time = year.ToString() + "-" + mouth.ToString() + "-" + day.ToString() + "  " + hour.ToString() + ":" + min.ToString() + ":" + second.ToString();
				}
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2") + "," + time;
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 上传时间应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_SET_TIME(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 删除模板应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_DEL_TMP(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 删除所有模板
		/// </summary>
		/// <param name="data"></param>
		public void MD_DEL_ALL_TMP(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 上传文件帧应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_WU_FILE_X(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";

			try
			{
				// A zero in byte 2 leaves the message empty, but the empty message is still sent.
				if (data[2] != 0x00)
				{
					sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
				}
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 下载文件帧
		/// </summary>
		/// <param name="data"></param>
		public void MD_WT_FILE_X(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";

			try
			{
				// The message is built before the upload, so it is still sent if UploadTempData
				// throws; each reply of this kind triggers sending the next queued template.
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
				UploadTempData(data, clientstate, devID);
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// Sends the template at reader.UploadTempDataSendIndex in 200-byte chunks. Each chunk gets
		/// the prefix bytes 1 and 0, is packed by cmd.PackSelector and is followed by a 200 ms
		/// pause that blocks the calling thread.
		/// </summary>
		public void UploadTempData(byte[] data, AsyncSocketState clientstate, string devID)
		{
			byte[] _Temp = reader.list_UploadTempData[reader.UploadTempDataSendIndex];
			int count = _Temp.Length / 200;
			// Rounds up: 450 bytes give 2 full chunks plus one of 50, so count is 3 and the call
			// sleeps at least 600 ms.
			if ((_Temp.Length - count * 200) != 0) count++;

			for (int i = 0; i < count; i++)
			{

				if (i + 1 != count)
				{
				
					byte[] Tempbtye = new byte[202];
					Tempbtye[0] = 1;
					Tempbtye[1] = 0;
					Array.Copy(_Temp, i * 200, Tempbtye, 2, 200);
					byte[] T1 = cmd.PackSelector(clientstate, Tempbtye, 0x55);
					this.reader.Send(clientstate, T1);//数据打包函数和发送数据函数要放在同一线程中
					System.Threading.Thread.Sleep(200);
				}
				else
				{
					int _len = _Temp.Length - i * 200;
					byte[] Tempbtye = new byte[_len + 2];
					Tempbtye[0] = 1;
					Tempbtye[1] = 0;
					Array.Copy(_Temp, i * 200, Tempbtye, 2, _len);
					byte[] T1 = cmd.PackSelector(clientstate, Tempbtye, 0x55);
					this.reader.Send(clientstate, T1);//数据打包函数和发送数据函数要放在同一线程中
					System.Threading.Thread.Sleep(200);
				}
			}
			// Advancing the index makes the next MD_WT_FILE_X reply send the following template;
			// an empty template sends nothing but still advances the index.
			reader.UploadTempDataSendIndex++;
		}
		/// <summary>
		/// 模块重启应答
		/// </summary>
		/// <param name="data"></param>
		public void MD_RESET(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				sReader = devID + ',' + data[0].ToString("X2") + "," + data[1].ToString("X2") + "," + data[10].ToString("X2");
			}
			catch { }
			cmd.SendMsgToCallBackMethod(sReader);
		}
		/// <summary>
		/// 导出所有用户应答
		/// </summary>
		/// <param name="data"></param>
		public string MD_LOAD_USER_X(byte[] data, AsyncSocketState clientstate, string devID)
		{
			string sReader = "";
			try
			{
				// A start frame with 0x61 in byte 10 sizes the buffer as length + 4 + 13 from
				// bytes 2..3 and stores everything after its first 13 bytes; later frames are
				// appended whole.
				if (data[1] == FinTypes.MD_LOAD_USER_X && data[10] == 0x61)
				{
					byte[] _DataLen = new byte[4];
					_DataLen[0] = data[2];
					_DataLen[1] = data[3];
					int datalen = BitConverter.ToInt32(_DataLen, 0);
					RecvAllUser = new byte[datalen + 4 + 13];
					IsRecvAllUser = true;
					if (data.Length > 13)
					{
						Array.Copy(data, 13, RecvAllUser, RecvUserIndex, data.Length - 13);
						RecvUserIndex += (data.Length - 13);
					}
					// The start frame never completes the export, whatever its size.
					return "";
				}
				else
				{
					// A continuation with no export open meets a null buffer and ends in the
					// catch, which resets the state.
					if (RecvAllUser.Length != RecvUserIndex)
					{
						Array.Copy(data, 0, RecvAllUser, RecvUserIndex, data.Length);
						RecvUserIndex += data.Length;
					}
					// The export is complete only when the buffer is exactly full. For example,
					// length 56 gives 73 bytes, and the payload is then the 56 bytes after offset
					// 13, which is two 28-byte records.
					if (RecvUserIndex == RecvAllUser.Length)
					{
					
						byte[] _datapackage = new byte[RecvUserIndex - 13 - 4];
						Array.Copy(RecvAllUser, 13, _datapackage, 0, _datapackage.Length);
						int count = _datapackage.Length / 28;
						string[] tempuser = new string[count];
						for (int i = 0; i < count; i++)
						{
							byte[] user_data = new byte[28];
							Array.Copy(_datapackage, i * 28, user_data, 0, 28);
							byte[] eno1 = new byte[4];
							eno1[0] = user_data[0];
							eno1[1] = user_data[1];
							// Each record holds its user number in bytes 0..1 and an 8-byte name
							// at 10..17, decoded with Encoding.Default.
							int user_id = BitConverter.ToInt32(eno1, 0);
							byte[] name1 = new byte[8];
							for (int j = 0; j < 8; j++)
							{
								name1[j] = user_data[j + 10];
							}
							string name = System.Text.Encoding.Default.GetString(name1);
							tempuser[i] = user_id.ToString() + "," + name;
						}
						sReader = devID + ',' + data[0].ToString("X2")  + "," + data[1].ToString("X2") + ",";
						// The id,name pairs are joined with commas between pairs and none after
						// the last.
						for (int i = 0; i < count; i++)
						{
							if (i + 1 != count)
							{
								sReader += tempuser[i] + ",";
							}
							else
							{
								sReader += tempuser[i];
							}
						}
						RecvAllUser = null;
						RecvUserIndex = 0;
						IsRecvAllUser = false;
						
						cmd.SendMsgToCallBackMethod(sReader);
					}
				}
			}
			catch
			{
				RecvAllUser = null;
				RecvUserIndex = 0;
				IsRecvAllUser = false;
			}

		
			// The return value is always empty; results leave only through the callback.
			return "";
		}

		#endregion
		#endregion

		#region 校验
		public byte GetCheckSum(byte[] data)
		{
			// Adds every byte except the last two, wrapping modulo 256 as byte arithmetic does in
			// the default unchecked context. For the 13-byte acknowledgement this covers bytes
			// 0..10; for example, bytes summing to 0x1F0 give 0xF0.
			byte ACL = 0;

			for (int index = 0; index < (data.Length - 2); index++)
			{
				ACL += data[index];
			}

			return ACL;
		}

		/// <summary>
		/// 异或校验,并返回结果
		/// </summary>
		/// <param name="data"></param>
		/// <returns>除最后一个字节外所有字节的异或值</returns>
		public int GetXOR(byte[] data)
		{
			// CheckNFCData compares this value with a frame's last byte; for example, the bytes
			// 0x02, 0x05 and 0x03 before it XOR to 0x04.
			int check = 0;
			for (int i = 0; i < data.Length - 1; i++)
			{
				check ^= data[i];
			}
			return check;
		}

		#endregion
		#endregion
    }
}

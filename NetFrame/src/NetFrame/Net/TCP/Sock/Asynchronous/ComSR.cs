/*
 * Wraps one reader's serial port. PortOpen and PortClose add and remove the shared
 * AsyncSocketState in the device table. Each DataReceived event reads the buffered bytes into that
 * state and raises this class's DataReceived event; while the device type is unknown (dev_mode
 * -1), the bytes are also gathered and scanned for a frame that marks the device as a module or a
 * machine. A 500 ms timer, and SendBuff on a failed write, reopen the port when it is closed but
 * Windows still lists it under the name stored by SaveSerialParam. A separate thread can drain
 * chunks placed in RecvDataArray through the same detect-and-raise path. The port, state, device
 * table, ring and reopen flag are static, so every instance shares them.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Management;
using System.Timers;
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// Most fields are static, so the last instance constructed sets the port, state and device
    /// table that every instance then uses.
    /// </summary>
    class ComSR
    {
        /// <summary>
        /// Assigned by the constructor and read by every instance method, including the timer
        /// handler and the data thread.
        /// </summary>
        public static SerialPort serialPort;
        public static AsyncSocketState state;
        public static DeviceInformationTable devinfo;

        /// <summary>
        /// Its com_state flag decides whether the port should be running: the timer reopens the
        /// port only while it is true and closes an open port while it is false.
        /// </summary>
        private Reader reader;
        public Command cmd;

        /// <summary>
        /// Ring of received chunks: DataDealMethod reads at RecvDataReadIndex until it reaches
        /// RecvDataWriteIndex, so equal indexes mean the ring is empty; both indexes wrap within 0
        /// to 4999.
        /// </summary>
        public static int RecvDataMaxLen = 5000;
        public static int RecvDataReadIndex = 0;
        public static int RecvDataWriteIndex = 0;
        /// <summary>
        /// Slots start as null; only slots between the read and write indexes are ever read.
        /// </summary>
        public static byte[][] RecvDataArray = new byte[RecvDataMaxLen][];        
        public static Thread DataDealThread;//数据处理线程
        /// <summary>
        /// True while CheckSerialState is reopening the port; PortOpen and PortClose throw while it
        /// is set, and the timer will not start a second reopen.
        /// </summary>
        public static bool IsOpenSerialing;

        /// <summary>
        /// Created by CheckSerialStateTimerStart and dropped by CheckSerialStateTimerStop; null
        /// means no polling is running.
        /// </summary>
        public System.Timers.Timer CheckSerialStateTimer;

        /// <summary>
        /// LastPortName is the name that the reopen checks look up in the Windows device list; it
        /// stays null until SaveSerialParam runs.
        /// </summary>
        private string LastPortName;
        private int LastBaudRate;
        private int LastDataBits;
        private Parity LastParity;
        private StopBits LastStopBits;
        public SerialPort _SerialPort
        {
            get { return serialPort; }
        }
        /// <summary>
        /// 串口丢失后的重连计数
        /// </summary>
        public int IsResetSerialCount = 0;
        /// <summary>
        /// Builds the port but does not open it. dev_mode starts from Command.DevMode unless that
        /// is 99; in that case it is -1, which marks the type as unknown and turns on frame
        /// detection for each chunk.
        /// </summary>
        public ComSR(string portName, int baudRate, int dataBits, Parity parity, StopBits stopbits,
            DeviceInformationTable _devinfo,Command cmd,Reader reader)
        {
            this.cmd = cmd;
            this.reader = reader;
            serialPort = new SerialPort();
            serialPort.PortName = portName;               //设置串口
            serialPort.BaudRate = baudRate;               //波特率           
            serialPort.DataBits = dataBits;               //数据位
            serialPort.Parity = parity;                   //校验
            serialPort.StopBits = stopbits;               //停止位
            serialPort.ReceivedBytesThreshold = 1;        //读取缓冲区长度
            serialPort.DtrEnable = true;
            serialPort.RtsEnable = true;

            // The state is named after the port and is the object handed to the device table and
            // to every DataReceived handler.
            state = new AsyncSocketState(serialPort.PortName);  //命名操作系统资源
            state.types = connect.com;                    //com口设备
            state.com = portName;
            if (Command.DevMode != 99)
                state.dev_mode = Command.DevMode;   //在添加设备失效,所以初始值必须放在前面
            else state.dev_mode = -1;                //串口设备
            devinfo = _devinfo;

            // 1024 * 100 = 102400 bytes hold data while the type is unknown; IsMoudle starts again
            // at 0 when a chunk would not fit.
            state.RecvTypeData = new byte[1024 * 100];
            state.WriteIndex = 0;
            state.InputDataIndex = 0;
            serialPort.DataReceived += new SerialDataReceivedEventHandler(Data_Recive);//添加事件
        }
        /// <summary>
        /// Raised once per chunk, either from Data_Recive on the port's event thread or from
        /// DataDealMethod on its own thread. The shared state carries the chunk in ComRecvBuffer
        /// and its length in recvLength.
        /// </summary>
        public event EventHandler<AsyncSocketEventArgs> DataReceived;//数据回调事件,不用双重即插即用
        /// <summary>
        /// Reads exactly the bytes counted by BytesToRead when the event fires, so one frame may be
        /// split over several calls. While the type is unknown, detection runs first, and handlers
        /// see its result, which may have replaced ComRecvBuffer with the whole gathered buffer.
        /// RecvDataHandle runs after the handlers, so they still see WriteIndex before it may be
        /// reset.
        /// </summary>
        public void Data_Recive(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort sp = (SerialPort)sender;
            int recv = sp.BytesToRead;
            state.ComRecvBuffer = new byte[recv];
            state.InitComBuffer(recv);
            // recvLength is the count that Read actually returned, which can be less than recv.
            state.recvLength = sp.Read(state.ComRecvBuffer, 0, recv);//read和write属于异步方法，串口原本读取数据就是一个异步过程

            // Once IsMoudle sets a type, dev_mode is no longer -1 and later chunks skip detection.
            if (state.dev_mode == -1) IsMoudle(state.ComRecvBuffer);

            if (DataReceived != null)
            {
                DataReceived(this, new AsyncSocketEventArgs(state)); //计算CRC1 和版本,回复的答案(不计算)
            }
            // dev_mode is read again here, so after a successful detection in this same call this
            // step does not run.
            if (state.dev_mode == -1) RecvDataHandle();
        }
        /// <summary>
        /// 串口发送数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns>bool</returns>
        public bool SendBuff(byte[] data)
        {
            bool Issuccessful = false;
            try
            {
                // Write throws when the port is not open; the catch then tries one reopen.
                serialPort.Write(data, 0, data.Length);
                Issuccessful = true;
            }
            catch (Exception)
            {
                Issuccessful = false;
                // Reopens and resends only when the port is closed, Windows still lists it and the
                // reader wants it running. LastPortName must be set through SaveSerialParam first,
                // since no port is found under a null name.
                if (!serialPort.IsOpen && CheckSerialIsExist(LastPortName) && reader.com_state)  //串口仍存在时重新打开并重发
                {
                    // If Close or Open throws here, the exception leaves SendBuff. Once Open
                    // succeeds the port is open, so a second failing write in the retry returns
                    // false rather than reopening again.
                    serialPort.Close();
                    serialPort.Open();
                    Issuccessful = SendBuff(data);
                    // Clears the reconnect count and flag that the timer uses, then tells
                    // listeners that a reset happened.
                    IsResetSerialCount = 0;
                    IsOpenSerialing = false;
                    cmd.SendReaderNotiveMsg(NoticeType.SerialErrorReset, state);
                }
            }
            return Issuccessful;
        }

        /// <summary>
        /// Opening a closed port also registers the state with the device table; calling it on an
        /// open port closes and reopens the port without registering again. It refuses while the
        /// timer's reopen is in progress.
        /// </summary>
        public void PortOpen()
        {
            if (!IsOpenSerialing)
            {
                if (!serialPort.IsOpen)               //打开串口
                {
                    serialPort.Open();
                    devinfo.AddDevice(state);
                }
                else
                {
                    serialPort.Close();
                    serialPort.Open();
                }
            }
            else
            {
                throw new Exception("The serial port cannot be switched because it is being restarted automatically");
            }

        }

        /// <summary>
        /// Removes the state from the device table on every call where serialPort is set, whether
        /// or not the port was open.
        /// </summary>
        public void PortClose()
        {
            if (!IsOpenSerialing)
            {
                if (serialPort != null)
                {
                    serialPort.Close();             //关闭串口
                    devinfo.DeleteDevice(state);
                }
            }
            else
            {
                throw new Exception("The serial port cannot be switched because it is being restarted automatically");
            }

        }

        /// <summary>
        /// DataDealThread is static, so only the first call in the process starts a thread; that
        /// thread runs an endless loop.
        /// </summary>
        public void DataRecvThreadStart()
        {
            if (DataDealThread == null)
            {
                DataDealThread = new Thread(DataDealMethod);
                DataDealThread.Start();
            }
        }

        /// <summary>
        /// Polls the ring, sleeping 10 ms whenever it is empty. Each chunk goes through the same
        /// detect, raise and clean-up steps as Data_Recive and writes into the same shared state,
        /// so a handler can receive chunks from both paths.
        /// </summary>
        private void DataDealMethod()   //数据处理方法()
        {
            while (true)
            {
                if (RecvDataReadIndex != RecvDataWriteIndex)
                {
                    state.ComRecvBuffer = RecvDataArray[RecvDataReadIndex];//不使用COPY,COPY会出現缓存元素发现相同
                    state.recvLength = state.ComRecvBuffer.Length;
                    // For example, after reading slot 4999 the index becomes 5000 and wraps to 0.
                    RecvDataReadIndex++;
                    if (RecvDataReadIndex >= RecvDataMaxLen)
                        RecvDataReadIndex = 0;

                    if (state.dev_mode == -1) IsMoudle(state.ComRecvBuffer);

                    if (DataReceived != null)
                        DataReceived(this, new AsyncSocketEventArgs(state)); //计算CRC1 和版本,回复的答案(不计算)

                    if (state.dev_mode == -1) RecvDataHandle();
                }
                else
                {
                    Thread.Sleep(10);
                }
            }
        }
        /// <summary>
        /// Appends the chunk to RecvTypeData at WriteIndex, then scans the buffer for 0xBB. With n
        /// the byte two places after it, the bytes at i+n+4 and i+n+5 must be 0x0D 0x0A. The byte
        /// at i+n+6 then decides: 0xBB means a module, 0x7E 0x7E a machine, and any other received
        /// byte except 0x7E a module. Example: 0xBB at 0 with n = 3 checks bytes 7 and 8 and
        /// decides on byte 9. On a match the whole buffer becomes ComRecvBuffer, WriteIndex resets
        /// to 0 and the scan stops; without one, the data stays for the next chunk.
        /// </summary>
        public void IsMoudle(byte[] RecvData)   //统一识别AA20100101000001BB
        {
            // A chunk that would run past the 102400-byte buffer drops the earlier data by
            // starting again at 0.
            if (state.WriteIndex + RecvData.Length > state.RecvTypeData.Length)
                state.WriteIndex = 0;
            // Caps a chunk larger than the whole buffer at 102400 bytes.
            int copyLength = Math.Min(RecvData.Length, state.RecvTypeData.Length);
            Array.Copy(RecvData, 0, state.RecvTypeData, state.WriteIndex, copyLength);
            state.WriteIndex += copyLength;
            // Snapshot of the gathered data, used only in the text sent to cmd.TestServer.
            byte[] NewSourceData = new byte[state.WriteIndex];  //需要原数据,因为BB不是有序的,有奇偶检测错误
            Array.Copy(state.RecvTypeData, 0, NewSourceData, 0, NewSourceData.Length);

            for (int i = 0; i < state.WriteIndex; i++)  //确定是否是模块的启示位置
            {
                 if (state.RecvTypeData[i] == 0xbb)  //扫描判断《AAXXCCBB》《AAXXCCBB》 寻找标识反向BB
                {
                    // RecvByteAt returns 0 past WriteIndex, so reads past the data never throw.
                    if (RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 1)) == 0x0d && RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 2)) == 0x0a)   //全包前连接
                    {
                        if (RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 3)) == 0xbb)//以实际情况为准(检测到自己报文,极低概率)
                        {
                            // Bytes 0 to WriteIndex-1, so handlers get everything gathered since
                            // the last reset, including bytes before the matched 0xBB.
                            byte[] Data = new byte[state.WriteIndex];
                            Array.Copy(state.RecvTypeData, 0, Data, 0, Data.Length);
                            string detectMsg = "判断1,判断数据:" + byteToHexStr(NewSourceData) + "/判断索引:" + i.ToString() + (RecvByteAt(i + 2) + 3 + 3).ToString() + "/判断字节:" + byteToHexStr(RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 3))) + "/判断为BB索引:" + i.ToString();
                            // Sends a description of the match to cmd.TestServer before the state
                            // changes.
                            cmd.TestServer(detectMsg);
                            state.ComRecvBuffer = Data;
                            state.WriteIndex = 0;//重置长度(模块是长度重置)
                            state.dev_mode = DevTypes.Module;
                            return;//后面的数据不再识别
                        }
                        else if (RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 3)) == 0x7e && RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 4)) == 0x7e)
                        {
                            byte[] Data = new byte[state.WriteIndex];
                            Array.Copy(state.RecvTypeData, 0, Data, 0, Data.Length);
                            string detectMsg = "判断2,判断数据:" + byteToHexStr(NewSourceData) + "/判断索引:" + i.ToString() + (RecvByteAt(i + 2) + 3 + 3).ToString() + "/判断字节:" + byteToHexStr(RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 3))) + "/判断为BB索引:" + i.ToString();
                            cmd.TestServer(detectMsg);
                            state.ComRecvBuffer = Data;
                            state.WriteIndex = 0;//重置长度(模块是长度重置)
                            state.dev_mode = DevTypes.Machine;//通道机扩展
                            return;//后面的数据不再识别
                        }
                        else if (state.WriteIndex >= i + (RecvByteAt(i + 2) + 3 + 3) + 1)   //BB判断反向是否超出，排除0D 0A的BB
                        {
                            // A lone 0x7E may be the first half of the machine marker with its
                            // second byte still to come, so detection waits for more data.
                            if (RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 3)) != 0x7e)
                            {
                                byte[] Data = new byte[state.WriteIndex];
                                Array.Copy(state.RecvTypeData, 0, Data, 0, Data.Length);
                                string detectMsg = "判断3,判断数据:" + byteToHexStr(NewSourceData) + "/判断索引:" + i.ToString() + (RecvByteAt(i + 2) + 3 + 3).ToString() + "/判断字节:" + byteToHexStr(RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 3))) + "/判断为BB索引:" + i.ToString();
                                cmd.TestServer(detectMsg);
                                state.ComRecvBuffer = Data;
                                state.WriteIndex = 0;//重置长度(模块是长度重置)
                                state.dev_mode = DevTypes.Module;
                                return;//后面的数据不再识别
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs after each chunk while the type is unknown. For every 0xBB whose bytes at i+n+4 and
        /// i+n+5 are not 0x0D 0x0A, it empties the buffer when both of those bytes are non-zero. A
        /// zero there may mean the byte has not arrived yet, so a frame still coming in is kept.
        /// Example: 0xBB at 0, n = 3, bytes 7 and 8 are 0x11 and 0x22, so WriteIndex becomes 0 and
        /// the loop ends.
        /// </summary>
        public void RecvDataHandle()
        {
            for (int i = 0; i < state.WriteIndex; i++)  //确定是否是模块的启示位置
            {
                if (state.RecvTypeData[i] == 0xbb)  //扫描判断《AAXXCCBB》《AAXXCCBB》 寻找标识
                {
                    if (RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 1)) == 0x0d && RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 2)) == 0x0a)  //全包前连接
                    {
                    }
                    else
                    {
                        if (RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 1))!=0x00 && RecvByteAt(i + (RecvByteAt(i + 2) + 3 + 2)) != 0x00)  //修正5度有AA发生
                        {
                            state.WriteIndex = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Bounded by WriteIndex, so bytes left from earlier fills read as not yet received.
        /// </summary>
        private static byte RecvByteAt(int index)
        {
            // With WriteIndex 10, for example, indexes 10 and -1 both give 0 and index 9 gives the
            // stored byte.
            if (index < 0 || index >= state.WriteIndex)
                return 0x00;
            return state.RecvTypeData[index];
        }

        #region 十六进制字节<=>字符转换操作
        /// <summary>
        /// Two upper-case hex digits per byte, with no separator; for example {0x0A, 0xBB} gives
        /// "0ABB", and null gives an empty string.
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
        /// <summary>
        /// Single-byte form; for example 0x7E gives "7E".
        /// </summary>
        public static string byteToHexStr(byte bytes)
        {
            string returnStr = "";
            returnStr += bytes.ToString("X2");
            return returnStr;
        }
        #endregion


        /// <summary>
        /// Creates a 500 ms repeating timer only if none exists, so repeated calls do not stack
        /// handlers. Elapsed runs on a thread-pool thread, so CheckSerialState can run at the same
        /// time as Data_Recive or SendBuff.
        /// </summary>
        public void CheckSerialStateTimerStart()
        {
            if (CheckSerialStateTimer == null)
            {
                CheckSerialStateTimer = new System.Timers.Timer(500);
                CheckSerialStateTimer.Elapsed += new System.Timers.ElapsedEventHandler(CheckSerialState);
                CheckSerialStateTimer.AutoReset = true;
                CheckSerialStateTimer.Enabled = true;
            }
        } 

        /// <summary>
        /// com_state is cleared first, so a CheckSerialState already in its reopen sees it and
        /// closes the port instead of announcing a reset. Dropping the timer stops further ticks,
        /// and clearing IsOpenSerialing lets PortOpen and PortClose work again.
        /// </summary>
        public void CheckSerialStateTimerStop()
        {
            if (CheckSerialStateTimer != null)
            {
                reader.com_state = false; //立即性抢占
                CheckSerialStateTimer.Enabled = false;
                CheckSerialStateTimer = null;//阻止进去/进去立马退出
                IsOpenSerialing = false;
            }
        }

        public void SaveSerialParam(string PortName, int BaudRate, int DataBits, Parity Parity, StopBits StopBits)
        {
            // The name must match the text inside the brackets of the device's Windows name, for
            // example "COM3", for CheckSerialIsExist to find it.
            LastPortName = PortName;
            LastBaudRate = BaudRate;
            LastDataBits = DataBits;
            LastParity = Parity;
            LastStopBits = StopBits;
        }
        /// <summary>
        /// While com_state is true, the port is closed but still listed, and no reopen is running,
        /// a tick closes the port, waits 100 ms, sets IsOpenSerialing and opens it. It then checks
        /// com_state again, so a stop that arrived in the meantime closes the port instead of
        /// reporting a reset. While com_state is false, a tick closes an open port. An exception,
        /// for example from Open, only clears IsOpenSerialing, and the next tick tries again.
        /// </summary>
        public void CheckSerialState(object source, ElapsedEventArgs e)
        {
            try
            {
                if ( reader.com_state ) //serialPort 主动发送开关 //可能关闭非串口情况(内存,无效句柄)
                {
                    if (!serialPort.IsOpen && CheckSerialIsExist(LastPortName)&&!IsOpenSerialing)
                    {
                        IsResetSerialCount++;//广义点-放宽时间节点
                        if (IsResetSerialCount >= 0)
                        {
                            IsResetSerialCount = 0;
                            serialPort.Close();

                            Thread.Sleep(100);
                            IsOpenSerialing = true;
                            serialPort.Open();

                            if (reader.com_state) //<防止打开时候调用关闭>避免3次重连
                            {
                                cmd.SendReaderNotiveMsg(NoticeType.SerialErrorReset, state);
                            }
                            else
                            {
                                serialPort.Close();
                            }
                            IsOpenSerialing = false;
                        }
                    }
                }
                else
                {
                    if (serialPort.IsOpen)
                    {
                        serialPort.Close();
                    }
                }
            }
            catch (Exception )
            {
                IsOpenSerialing = false;
            }
        }

        private void getPortDeviceName()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_PnPEntity where Name like '%(COM%'"))
            {
                ManagementObjectCollection hardInfos = searcher.Get();

                foreach (ManagementBaseObject hardInfo in hardInfos)
                {
                    if (hardInfo.Properties["Name"].Value != null)
                    {
                        string deviceName = hardInfo.Properties["Name"].Value.ToString();
                    }
                }
            }

        }


        #region 检测串口是否还在状态栏
        /// <summary>
        /// 检测扫描器连接是否在(正常使用情况下)
        /// </summary>
        public static bool CheckSerialIsExist(string LastPortName)
        {
            // Matches any Plug and Play device whose name contains the port name in brackets, such
            // as "... (COM3)" for "COM3" but not "... (COM30)". Each call runs a WMI query.
            bool IsFind = false;
            // The WMI LIKE filter narrows the list to names containing "(COM"; the loop then looks
            // for the exact bracketed name.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_PnPEntity where Name like '%(COM%'"))
            {
                using (ManagementObjectCollection hardInfos = searcher.Get())
                foreach (ManagementBaseObject hardInfo in hardInfos)
                {
                    if (hardInfo.Properties["Name"].Value != null)
                    {
                        string deviceName = hardInfo.Properties["Name"].Value.ToString();
                        if (deviceName.Contains("(" + LastPortName + ")"))
                        {
                            IsFind = true;
                            break;
                        }
                    }
                }
            }

            return IsFind;
        }
        #endregion
    }
}

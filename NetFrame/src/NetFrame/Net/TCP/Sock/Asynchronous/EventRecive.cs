/*
 * Receives data events from a TCP server or a serial port and passes the bytes to
 * Command.CommandParsing. For a TCP connection whose dev_mode is still -1, each chunk is also
 * appended to the connection's RecvTypeData at WriteIndex. IsMoudle scans that buffer for a 0xBB
 * header whose frame ends in 0x0D 0x0A, then picks Module or Machine from what follows. While the
 * type stays undecided, RecvDataHandle rescans the same buffer and discards it when a frame's tail
 * holds unexpected bytes. All detection state lives on the per-connection AsyncSocketState, and
 * RecvData runs IsMoudle before the parse.
 */
using System;

namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// Handlers only fire after one of the BindMethod overloads has subscribed them, and every
    /// parse goes through the Command given to the constructor.
    /// </summary>
    class EventRecive
    {
        public Command cmd;

        public EventRecive(Command cmd)
        {
            this.cmd = cmd;
        }
        /// <summary>
        /// 网络通讯方式绑定监听事件
        /// </summary>
        /// <param name="net"></param>
        /// <returns></returns>
        public bool BindMethod(AsyncSocketTCPServer net)
        {
            //绑定处理函数
            net.DataReceived += new EventHandler<AsyncSocketEventArgs>(RecvData);
            //建立连接
            net.ClientConnected += new EventHandler<AsyncSocketEventArgs>(Connect);
            //断开连接
            net.ClientDisconnected += new EventHandler<AsyncSocketEventArgs>(DisConnect);
            //发送
            net.CompletedSend += new EventHandler<AsyncSocketEventArgs>(Send);
            // Calling this twice on the same server subscribes each handler twice, so each event
            // would then be handled twice.
            return true;
        }
        /// <summary>
        /// 串口通讯方式绑定监听事件
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool BindMethod(ComSR port)
        {
            //绑定处理函数
            port.DataReceived += new EventHandler<AsyncSocketEventArgs>(RecvData);
            // For a serial port only received data is handled.
            return true;
        }

        /// <summary>
        /// The connection type decides what is parsed: network states go through detection and use
        /// RecvDataBuffer, and any other type parses ComRecvBuffer directly.
        /// </summary>
        public void RecvData(Object sender, AsyncSocketEventArgs e)
        {
            AsyncSocketState clientstate = e._state;
            if (clientstate.types == connect.net)
            {
                //设备类型未确定时先进行设备判断
                if (clientstate.dev_mode == -1) { IsMoudle(clientstate, clientstate.RecvDataBuffer); }
                // On the call where IsMoudle decides the type, RecvDataBuffer holds every byte it
                // collected, and all of them are parsed; otherwise it is the latest chunk.
                if ((clientstate.RecvDataBuffer.Length != clientstate.recvLength) && (clientstate.dev_mode == -1))
                {
                    // Reached only while detection is undecided and the receive buffer is longer
                    // than the bytes just read, so only the first recvLength bytes are parsed.
                    byte[] b = new byte[clientstate.recvLength];
                    Array.Copy(clientstate.RecvDataBuffer, 0, b, 0, b.Length);//截取有效字节数组
                    cmd.CommandParsing(b, clientstate);
                }
                else
                {
                    // Once dev_mode is set, the buffer is passed whole rather than trimmed to
                    // recvLength.
                    cmd.CommandParsing(clientstate.RecvDataBuffer, clientstate);
                }
                if (clientstate.dev_mode == -1)
                {
                    // Runs after the parse and only while undecided, so a connection that was just
                    // classified skips this check.
                    RecvDataHandle(clientstate);
                }
            }
            //串口状态
            else
            {
                cmd.CommandParsing(clientstate.ComRecvBuffer, clientstate);
            }
        }
        public void Connect(Object sender, AsyncSocketEventArgs e)
        {
        }
        public void DisConnect(Object sender, AsyncSocketEventArgs e)
        {
        }
        public void Send(Object sender, AsyncSocketEventArgs e)
        {
        }




        /// <summary>
        ///  设备判断验证
        /// </summary>
        /// <param name="clientstate">连接须知</param>
        /// <param name="RecvData"></param>
        public void IsMoudle(AsyncSocketState clientstate, byte[] RecvData)
        {
            // Any read past the end of RecvTypeData, from a header near its end or from appending
            // more bytes than remain, throws and lands in the catch, which discards everything
            // accumulated.
            try
            {
                Array.Copy(RecvData, 0, clientstate.RecvTypeData, clientstate.WriteIndex, clientstate.recvLength);
                // WriteIndex counts the valid accumulated bytes, e.g. chunks of 6 and then 5 bytes
                // leave it at 11.
                clientstate.WriteIndex = clientstate.WriteIndex + clientstate.recvLength;
                // Bytes before a 0xBB are skipped. The checks may read past WriteIndex, where
                // the buffer holds zeros until data arrives.
                for (int i = 0; i < clientstate.WriteIndex; i++)
                {
                    //判断遍历数组是否有模块头 0xBB
                    if ((clientstate.RecvTypeData[i]) == 0xBB)
                    {
                        //判断尾部是否完整 dlen + 3  + 1 = 才是帧尾的起始指针位置 模块通讯保留尾部二位
                        if ((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 1)] == 0x0D) && (clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 2)] == 0x0A))
                        {
                            //继续判断是否有0xBB,有则为模块型
                            if (clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 3)] == 0xBB)
                            {
                                // The copy starts at index 0, not at the header, so bytes skipped
                                // before the 0xBB are still handed to CommandParsing.
                                byte[] Data = new byte[clientstate.WriteIndex];
                                Array.Copy(clientstate.RecvTypeData, 0, Data, 0, clientstate.WriteIndex);
                                clientstate.RecvDataBuffer = Data;
                                //状态重置一定要写,不重置一个包中的数据读取完毕后将无法判断协议头
                                clientstate.WriteIndex = 0;
                                clientstate.dev_mode = DevTypes.Module;
                                break;
                            }
                            //判断是否为PC指令结尾
                            else if ((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 3)] == 0x7E) && (clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 4)] == 0x7E))
                            {
                                // 0x7E 0x7E right after the 0x0D 0x0A marks a Machine frame, e.g.
                                // with length byte 3 at i=0 the terminator sits at 7 and 8 and the
                                // 0x7E pair at 9 and 10.
                                byte[] Data = new byte[clientstate.WriteIndex];
                                Array.Copy(clientstate.RecvTypeData, 0, Data, 0, clientstate.WriteIndex);
                                clientstate.RecvDataBuffer = Data;
                                //状态重置一定要写,不重置一个包中的数据读取完毕后将无法判断协议头
                                clientstate.WriteIndex = 0;
                                clientstate.dev_mode = DevTypes.Machine;
                                // GetClientDevID runs on the same accumulated copy before RecvData
                                // parses it.
                                cmd.GetClientDevID(Data, clientstate);
                                break;
                            }
                            //判断是否缓冲器长度大于模块长度
                            else if(clientstate.WriteIndex >= (i + (clientstate.RecvTypeData[i + 2] + 3 + 3) + 1) && clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 3)] != 0x7E)
                            {
                                // A complete frame with at least one more byte received is taken
                                // as a module, when that byte is neither 0xBB nor 0x7E. That
                                // needs WriteIndex >= i+len+7, e.g. 10 for len 3 at i=0. A frame
                                // that ends exactly at WriteIndex, or whose first 0x7E has come
                                // without the second, decides nothing, and detection waits for
                                // more data.
                                byte[] Data = new byte[clientstate.WriteIndex];
                                Array.Copy(clientstate.RecvTypeData, 0, Data, 0, clientstate.WriteIndex);
                                clientstate.RecvDataBuffer = Data;
                                //状态重置一定要写,不重置一个包中的数据读取完毕后将无法判断协议头
                                clientstate.WriteIndex = 0;
                                clientstate.dev_mode = DevTypes.Module;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //清空无作用字节
                clientstate.WriteIndex = 0;
                // A new array replaces the old one, so nothing from the failed detection carries
                // over.
                clientstate.RecvTypeData = new byte[102400];
            }
        }

        /// <summary>
        /// 判断数组内包粘包的处理方法
        /// </summary>
        /// <param name="clientstate"></param>
        public void RecvDataHandle(AsyncSocketState clientstate)
        {
            // Frames followed by 0xBB or by 0x7E 0x7E are left in place, and only a frame with a
            // wrong tail can change the state. The offsets match IsMoudle: length at i+2,
            // terminator at i+len+4 and i+len+5.
            try
            {
                //循环正向判断追加数据流是否为完整从前往后
                for (int i = 0; i < clientstate.WriteIndex; i++)
                {
                    //判断遍历数组是否有模块头 0xBB
                    if ((clientstate.RecvTypeData[i]) == 0xBB)
                    {
                        //判断尾部是否完整 dlen + 3  + 1 = 才是帧尾的起始指针位
                        if (((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 1)]) == 0x0D) &&
                            ((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 2)]) == 0x0A))
                        {
                            //继续判断是否有0xBB
                            if ((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 3)]) == 0xBB)
                            {
                            }
                            //通用类指令
                            else if (((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 3)]) == 0x7E) &&
                                ((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 4)]) == 0x7E))
                            {
                            }
                        }
                        //出现检索不完整情况,包数据协议未出现
                        else
                        {
                            // Both tail bytes non-zero means data has arrived where the terminator
                            // belongs but it is not 0x0D 0x0A, e.g. 0x11 0x22 at 7 and 8 for
                            // length 3. A zero in either place is read as bytes still to come, and
                            // the buffer is kept.
                            if (((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 1)]) != 0x00) &&
                           ((clientstate.RecvTypeData[i + (clientstate.RecvTypeData[i + 2] + 3 + 2)]) != 0x00))
                            {
                                //判断为错误的数据帧均需抹去,用于连珠帧时,丢弃无法识别的帧
                                clientstate.WriteIndex = 0;
                                // Setting WriteIndex to 0 also ends the scan loop on its next
                                // check.
                                Array.Clear(clientstate.RecvTypeData, 0, clientstate.RecvTypeData.Length);
                            }
                        }
                    }
                }
            }
            catch (Exception) { clientstate.WriteIndex = 0; clientstate.RecvTypeData = new byte[102400]; }//模块报文处理函数
        }
    }
}

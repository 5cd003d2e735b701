/*
 * Drives a gate machine over a serial port. ComStart builds and opens a SerialPort; each command
 * method records its number in LastCmd and writes a fixed byte sequence that ends in 13, 10 (CR
 * LF). Incoming bytes gather in RecvBuffer until they end in CR LF, and the whole reply goes to
 * the respond method chosen by LastCmd. That method compares it with fixed expected replies and
 * raises MultiChannelMachine_Event with text such as "DoorUp,1". Errors in reading, writing and
 * parsing are caught and dropped, so apart from opening and closing, a caller sees a problem only
 * as a missing event.
 */
using System;
using System.IO.Ports;
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    /// <summary>
    /// Drives the gate machine over a serial port. Each command stores its number in LastCmd before
    /// writing, and every received reply is read against that number, so only the reply to the most
    /// recent command is recognised.
    /// </summary>
    public class RFIDChannelMachine
    {
        /// <summary>
        /// The command methods store these in LastCmd, and ChannelMachine_Respond switches on them.
        /// </summary>
        public const int Version = 1;
        public const int WorkState = 2;
        public const int Door_Up = 3;
        public const int Door_Down = 4;
        public const int Door_Stop = 5;
        public const int Beltf = 6;
        public const int Beltb = 7;
        public const int Belts = 8;
        public const int Reset = 9;
        /// <summary>
        /// Not reset after a reply is handled, so a later reply with no new command in between goes
        /// to the same handler again.
        /// </summary>
        public int LastCmd = 0;
        /// <summary>
        /// Settings used by ComStart: 9600 baud, 8 data bits, no parity and one stop bit; only the
        /// port name comes from the caller.
        /// </summary>
        private string portname = "";
        private int baudRate = 9600;
        private int dataBits = 8;
        private Parity parity = Parity.None;
        private StopBits stopbits = StopBits.One;
        /// <summary>
        /// Null until ComStart runs; ComClose throws before then, and command methods then send
        /// nothing because the failing write is caught.
        /// </summary>
        public SerialPort serialPort;
        /// <summary>
        /// Chunks of a reply that has not yet ended in CR LF.
        /// </summary>
        private System.Collections.Generic.List<byte> RecvBuffer = new System.Collections.Generic.List<byte>();
        /// <summary>
        /// Builds a new port object on every call. Open throws when the port is missing or in use,
        /// and that exception reaches the caller, so true is returned only after Open succeeds.
        /// </summary>
        public bool ComStart(string portName)
        {
            // A port still open from an earlier start is closed before it is replaced.
            if (this.serialPort != null && this.serialPort.IsOpen)
                this.serialPort.Close();
            this.ComSR(portName, baudRate, dataBits, parity, stopbits);
            this.serialPort.Open();
            return true;
        }
        /// <summary>
        /// Closes the port but keeps the object, so ComStart can be called again. RecvBuffer is not
        /// cleared, so part of a reply received before the close is joined to the next data.
        /// </summary>
        public bool ComClose()
        {
            this.serialPort.Close();
            return true;
        }
        /// <summary>
        /// Configures the port without opening it. A ReceivedBytesThreshold of 1 raises
        /// DataReceived as soon as any byte is buffered, so one reply often arrives over several
        /// events.
        /// </summary>
        public void ComSR(string portName, int baudRate, int dataBits, Parity parity, StopBits stopbits)
        {
            this.serialPort = new SerialPort();
            this.serialPort.PortName = portName;
            this.serialPort.BaudRate = baudRate;
            this.serialPort.DataBits = dataBits;
            this.serialPort.Parity = parity;
            this.serialPort.StopBits = stopbits;
            this.serialPort.ReceivedBytesThreshold = 1;
            this.serialPort.DtrEnable = true;
            this.serialPort.RtsEnable = true;
            this.serialPort.DataReceived += new SerialDataReceivedEventHandler(this.Data_Recive);
        }
        /// <summary>
        /// Runs on the SerialPort event thread, not the UI thread, so Windows Forms handlers must
        /// marshal before touching controls. Reads only what is buffered right now and passes that
        /// chunk on to be collected into a reply; any failure is swallowed and nothing is raised.
        /// </summary>
        public void Data_Recive(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort serialPort = (SerialPort)sender;
                // BytesToRead is taken once; bytes that arrive after this raise another event.
                int bytesToRead = serialPort.BytesToRead;
                byte[] chunk = new byte[bytesToRead];
                serialPort.Read(chunk, 0, bytesToRead);
                this.ChannelMachine_Respond(chunk);
            }
            catch
            {
            }
        }
        /// <summary>
        /// A failed write closes the port if it is still open and swallows the error; LastCmd stays
        /// set even though nothing was sent. With no port yet the write throws, the null check
        /// skips the close, and the call does nothing.
        /// </summary>
        public void SendBuff(byte[] data)
        {
            try
            {
                this.serialPort.Write(data, 0, data.Length);
            }
            catch (Exception)
            {
                if (this.serialPort != null && this.serialPort.IsOpen)
                {
                    this.serialPort.Close();
                }
            }
        }
        /// <summary>
        /// Raised on the serial event thread, with CommandRespond holding the reply as "Name,state"
        /// text.
        /// </summary>
        public event EventHandler<RFIDChannelMachine.ShowChannelMachineEventArgs> MultiChannelMachine_Event;
        /// <summary>
        /// Raises only when there are subscribers, so a reply arriving with no listener is dropped.
        /// </summary>
        public void showChannelMachine(RFIDChannelMachine.ShowChannelMachineEventArgs e)
        {
            if (this.MultiChannelMachine_Event != null)
            {
                this.MultiChannelMachine_Event(this, e);
            }
        }
        /// <summary>
        /// Every command method has this form: set LastCmd, then send a fixed sequence that ends in
        /// 13, 10. LastCmd is set before the write, so a fast reply is already matched to this
        /// command when it arrives.
        /// </summary>
        public void GetVersion()
        {
            this.LastCmd = Version;
            byte[] data = new byte[]
            {
                118,
                101,
                114,
                115,
                105,
                111,
                110,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by WorkStateRespond against two expected sequences, one reported as
        /// 1 and one as 0.
        /// </summary>
        public void GetWorkState()
        {
            this.LastCmd = WorkState;
            byte[] data = new byte[]
            {
                100,
                111,
                111,
                114,
                113,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by DoorUpRespond, which reports 1 or 0 depending on which expected
        /// sequence matched.
        /// </summary>
        public void DoorUp()
        {
            this.LastCmd = Door_Up;
            byte[] data = new byte[]
            {
                100,
                111,
                111,
                114,
                117,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by DoorDownRespond, which reports 1 or 0 the same way as
        /// DoorUpRespond.
        /// </summary>
        public void DoorDown()
        {
            this.LastCmd = Door_Down;
            byte[] data = new byte[]
            {
                100,
                111,
                111,
                114,
                100,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by DoorStopRespond, which knows only a success reply.
        /// </summary>
        public void DoorStop()
        {
            this.LastCmd = Door_Stop;
            byte[] data = new byte[]
            {
                100,
                111,
                111,
                114,
                115,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by BeltfRespond, which raises an event only on an exact match.
        /// </summary>
        public void BeltForward()
        {
            this.LastCmd = Beltf;
            byte[] data = new byte[]
            {
                98,
                101,
                108,
                116,
                102,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by BeltbRespond, which raises an event only on an exact match.
        /// </summary>
        public void BeltReverse()
        {
            this.LastCmd = Beltb;
            byte[] data = new byte[]
            {
                98,
                101,
                108,
                116,
                98,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by BeltsRespond, which raises an event only on an exact match.
        /// </summary>
        public void BeltStop()
        {
            this.LastCmd = Belts;
            byte[] data = new byte[]
            {
                98,
                101,
                108,
                116,
                115,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// The reply is judged by ResetRespond against a single 11-byte expected sequence.
        /// </summary>
        public void ResetDev()
        {
            this.LastCmd = Reset;
            byte[] data = new byte[]
            {
                114,
                101,
                115,
                101,
                116,
                13,
                10
            };
            this.SendBuff(data);
        }
        /// <summary>
        /// Dispatches on the last command sent, not on the content of the data; an unknown or zero
        /// LastCmd drops the reply. A reply may come in several chunks, so they are collected until
        /// one ends in CR LF, and the reply is then read whole.
        /// </summary>
        public void ChannelMachine_Respond(byte[] data)
        {
            // Each chunk is added before the end check, so a reply whose 13 and 10 arrive in two
            // separate events is still recognised once the 10 comes in.
            this.RecvBuffer.AddRange(data);
            int count = this.RecvBuffer.Count;
            // count < 2 guards the two index reads; for example, a first chunk holding just 13
            // waits for the next chunk.
            if (count < 2 || this.RecvBuffer[count - 2] != 13 || this.RecvBuffer[count - 1] != 10)
            {
                return;
            }
            // The buffer is emptied as soon as a reply is complete, so the next reply starts
            // fresh. If two complete replies arrive in one chunk, they are passed on together as
            // one array.
            data = this.RecvBuffer.ToArray();
            this.RecvBuffer.Clear();
            switch (this.LastCmd)
            {
                case Version:
                    this.VersionRespond(data);
                    break;
                case WorkState:
                    this.WorkStateRespond(data);
                    break;
                case Door_Up:
                    this.DoorUpRespond(data);
                    break;
                case Door_Down:
                    this.DoorDownRespond(data);
                    break;
                case Door_Stop:
                    this.DoorStopRespond(data);
                    break;
                case Beltf:
                    this.BeltfRespond(data);
                    break;
                case Beltb:
                    this.BeltbRespond(data);
                    break;
                case Belts:
                    this.BeltsRespond(data);
                    break;
                case Reset:
                    this.ResetRespond(data);
                    break;
            }
        }
        /// <summary>
        /// Drops the last two bytes of the reply and decodes the rest with the system ANSI code
        /// page. A reply shorter than two bytes throws inside the try, so the event still fires
        /// with empty text; exactly two bytes gives "Version," with nothing after it.
        /// </summary>
        public void VersionRespond(byte[] data)
        {
            string respond = "";
            try
            {
                // For example, a 7-byte reply leaves 5 bytes of version text.
                byte[] versionBytes = new byte[data.Length - 2];
                System.Array.Copy(data, 0, versionBytes, 0, versionBytes.Length);
                string version = System.Text.Encoding.Default.GetString(versionBytes);
                respond = "Version," + version;
            }
            catch
            {
            }
            RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
            this.showChannelMachine(e);
        }
        /// <summary>
        /// The reply must equal one of the two expected replies byte for byte. The first gives
        /// "WorkState,1" and the second "WorkState,0"; anything else raises nothing.
        /// </summary>
        public void WorkStateRespond(byte[] data)
        {
            string respond = "";
            try
            {
                // reply1 and reply0 differ only in the byte before 13, 10. Because CompareArray
                // also checks length, a reply with extra bytes matches neither.
                byte[] reply1 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    113,
                    115,
                    13,
                    10
                };
                byte[] reply0 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    113,
                    102,
                    13,
                    10
                };
                // state starts as "0", and only the reply1 branch changes it.
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "WorkState," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
                else
                {
                    if (this.CompareArray(data, reply0))
                    {
                        respond = "WorkState," + state;
                        RFIDChannelMachine.ShowChannelMachineEventArgs e2 = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                        this.showChannelMachine(e2);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same two-reply rule as WorkStateRespond: the first reply1 gives "DoorUp,1", the second
        /// "DoorUp,0", and anything else raises no event.
        /// </summary>
        public void DoorUpRespond(byte[] data)
        {
            string respond = "";
            try
            {
                // Here reply1 has 8 bytes and reply0 has 9, with an extra byte before 13, 10, so
                // their lengths alone tell them apart.
                byte[] reply1 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    117,
                    13,
                    10
                };
                byte[] reply0 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    117,
                    102,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "DoorUp," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
                else
                {
                    if (this.CompareArray(data, reply0))
                    {
                        respond = "DoorUp," + state;
                        RFIDChannelMachine.ShowChannelMachineEventArgs e2 = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                        this.showChannelMachine(e2);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same rule as DoorUpRespond: an exact match with the 8-byte reply1 gives "DoorDown,1",
        /// the 9-byte reply0 gives "DoorDown,0", and anything else raises nothing.
        /// </summary>
        public void DoorDownRespond(byte[] data)
        {
            string respond = "";
            try
            {
                // Differs from DoorUpRespond's reply1 only in the byte before 13, 10.
                byte[] reply1 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    100,
                    13,
                    10
                };
                byte[] reply0 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    100,
                    102,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "DoorDown," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
                else
                {
                    if (this.CompareArray(data, reply0))
                    {
                        respond = "DoorDown," + state;
                        RFIDChannelMachine.ShowChannelMachineEventArgs e2 = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                        this.showChannelMachine(e2);
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Has only a success reply: an exact match raises "DoorStop,1", and any other reply raises
        /// no event.
        /// </summary>
        public void DoorStopRespond(byte[] data)
        {
            string respond = "";
            try
            {
                byte[] reply1 = new byte[]
                {
                    58,
                    100,
                    111,
                    111,
                    114,
                    115,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "DoorStop," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Single-reply form: only an exact 8-byte match raises "Beltf,1"; anything else raises
        /// nothing.
        /// </summary>
        public void BeltfRespond(byte[] data)
        {
            string respond = "";
            try
            {
                byte[] reply1 = new byte[]
                {
                    58,
                    98,
                    101,
                    108,
                    116,
                    102,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "Beltf," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same single-reply form as BeltfRespond; only an exact match raises "Beltb,1".
        /// </summary>
        public void BeltbRespond(byte[] data)
        {
            string respond = "";
            try
            {
                byte[] reply1 = new byte[]
                {
                    58,
                    98,
                    101,
                    108,
                    116,
                    98,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "Beltb," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Same single-reply form as BeltfRespond; only an exact match raises "Belts,1".
        /// </summary>
        public void BeltsRespond(byte[] data)
        {
            string respond = "";
            try
            {
                byte[] reply1 = new byte[]
                {
                    58,
                    98,
                    101,
                    108,
                    116,
                    115,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "Belts," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The expected reply has 11 bytes; only an exact match raises "Reset,1".
        /// </summary>
        public void ResetRespond(byte[] data)
        {
            string respond = "";
            try
            {
                byte[] reply1 = new byte[]
                {
                    58,
                    114,
                    101,
                    115,
                    101,
                    116,
                    46,
                    46,
                    46,
                    13,
                    10
                };
                string state = "0";
                if (this.CompareArray(data, reply1))
                {
                    state = "1";
                    respond = "Reset," + state;
                    RFIDChannelMachine.ShowChannelMachineEventArgs e = new RFIDChannelMachine.ShowChannelMachineEventArgs(respond);
                    this.showChannelMachine(e);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Equal only when both arrays have the same length and the same byte at every index; for
        /// example {1,2} against {1,2,3} fails on length before any byte is read. A null argument
        /// throws, and the respond methods catch that.
        /// </summary>
        public bool CompareArray(byte[] bt1, byte[] bt2)
        {
            int len1 = bt1.Length;
            int len2 = bt2.Length;
            bool result;
            if (len1 != len2)
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < len1; i++)
                {
                    if (bt1[i] != bt2[i])
                    {
                        result = false;
                        return result;
                    }
                }
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Carries the reply as "Command,state" text, or "Version," followed by the version text,
        /// or empty text when VersionRespond could not slice the reply.
        /// </summary>
        public class ShowChannelMachineEventArgs : EventArgs
        {
            public string CommandRespond;
            public ShowChannelMachineEventArgs(string CommandRespond)
            {
                this.CommandRespond = CommandRespond;
            }
        }
    }
}

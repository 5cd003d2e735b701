/*
 * Collects text received from a device and watches for either start banner. When one appears, the
 * buffer is cleared and, unless suppressed, "<dev>,F3,1" is sent to the app layer through Command.
 * SetIsNextCheckForNoticeForFalse suppresses just the next banner, after which the flag is true
 * again.
 */
using System;
using System.Linq;
using NetFrame.Net.TCP.Sock;
using NetFrame.Net.TCP.Sock.Asynchronous;

namespace UHFReader
{
    public class STM32_Start_Info
    {
        private Command cmd;
        public String RecvDataAsciiStr = "";
        public Boolean IsNextCheckForNotice = true;

        public STM32_Start_Info(Command _cmd)
        {
            cmd = _cmd;
        }
        //update rec string
        public void UpdateAsciiStr(AsyncSocketState clientstate, string str)
        {
            // The buffer grows until a banner is found or ClearRecvDataAsciiStr runs, so a banner
            // split across two calls is still detected.
            RecvDataAsciiStr += str;

            //for uhf powr 
            if (RecvDataAsciiStr.Contains("QuataNix_Reader Start") || RecvDataAsciiStr.Contains("QuataNix_BleHandle Start"))
            {
                if (IsNextCheckForNotice)
                {
                    RecvDataAsciiStr = "";
                    String tc = clientstate.dev + ",F3,1";
                    cmd.SendEventMsgToAppLayer(tc);
                }
                else
                {
                    RecvDataAsciiStr = "";
                    IsNextCheckForNotice = true;
                }
            }
        }
        public void ClearRecvDataAsciiStr()
        {
            if (RecvDataAsciiStr != "")
                RecvDataAsciiStr = "";

        }
        public void SetIsNextCheckForNoticeForFalse()
        {
            IsNextCheckForNotice = false;
        }

    }
}

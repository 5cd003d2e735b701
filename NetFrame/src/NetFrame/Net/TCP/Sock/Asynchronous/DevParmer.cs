/*
 * Shared constants: the device kinds stored in a connection's dev_mode once detection decides it,
 * and string result codes.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
    public static class DevTypes
    {
        /// <summary>
        /// Set when a frame is followed by 0x7E 0x7E.
        /// </summary>
        public static int Machine = 0x01;
        public static int Module = 0x00;
    }
    /// <summary>
    /// 返回异常状态
    /// 发送成功:0
    /// 执行失败:-1
    /// 数据过短:-2
    /// 不支持:-3
    /// 发送失败:-4
    /// </summary>
    public class ErrorNum
    {
        public const string SEND_OK = "0";
        public const string EXECUTION_FAILURE = "-1";
        public const string SHORT_DATA = "-2";
        public const string UNSUPPORT = "-3";
        public const string SEND_FAILE = "-4";
    }
}

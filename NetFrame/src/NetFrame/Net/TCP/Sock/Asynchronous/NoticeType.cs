/*
 * Notice codes are strings, so callers compare text such as "0", not numbers.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	public class NoticeType
	{
		public const string Connected = "0";

		public const string DisConnect = "1";

		public const string GetReaderDev = "2";

		public const string SerialErrorReset = "3";
	}
}

/*
 * Four message kinds, numbered 0 to 3 in declared order.
 */
namespace UHFReader.TcpClientHelperV2
{
	public enum MsgType
	{
		TxtMsg,
		Shake,
		Face,
		Pic
	}
}

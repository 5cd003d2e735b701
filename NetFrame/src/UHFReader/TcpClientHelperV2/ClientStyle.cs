/*
 * Names two client kinds; WebSocket is 0 and PcSocket is 1.
 */
namespace UHFReader.TcpClientHelperV2
{
	public enum ClientStyle
	{
		WebSocket,
		PcSocket
	}
}

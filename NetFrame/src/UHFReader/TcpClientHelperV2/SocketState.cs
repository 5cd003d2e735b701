/*
 * Nine socket states with implicit values 0 to 8; reordering them changes their numbers.
 */
namespace UHFReader.TcpClientHelperV2
{
	public enum SocketState
	{
		Connecting,
		Connected,
		Reconnection,
		Disconnect,
		StartListening,
		StartListeningError,
		StopListening,
		ClientOnline,
		ClientOnOff
	}
}

/*
 * Command codes in which each response equals its request plus 1048576; for example, 1 pairs with
 * 1048577.
 */
namespace UHFReader.TcpClientHelperV2
{
	public enum Command
	{
		RequestSendFile = 1,
		ResponeSendFile = 1048577,
		RequestSendFilePack = 2,
		ResponeSendFilePack = 1048578,
		RequestCancelSendFile = 3,
		ResponeCancelSendFile = 1048579,
		RequestCancelReceiveFile = 4,
		ResponeCancelReceiveFile = 1048580,
		/// <summary>
		/// RequestSendTextMSg has no paired response value in this enum.
		/// </summary>
		RequestSendTextMSg = 16
	}
}

/*
 * Chooses between two link kinds; com is 0 and net is 1 by default.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	public enum connect
	{
		com,
		net
	}
}

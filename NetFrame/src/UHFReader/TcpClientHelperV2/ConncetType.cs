/*
 * Connection actions, numbered 0 to 2 in declared order.
 */
namespace UHFReader.TcpClientHelperV2
{
	public enum ConncetType
	{
		Conncet,
		ReConncet,
		DisConncet
	}
}

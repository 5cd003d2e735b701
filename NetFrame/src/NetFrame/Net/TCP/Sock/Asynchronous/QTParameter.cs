/*
 * Bundles the settings for one operation into a struct marshaled in declared field order with
 * one-byte packing, so no padding sits between fields.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	using System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct QTParameter
	{
		public string password;
		public byte flitertype;
		public string data;
		public byte flag;
		public byte memorymap;
		public byte distance;
		public byte save;
		public byte bank;
		public ushort startadd;
		public ushort len;
		public string writedata;
	}
}

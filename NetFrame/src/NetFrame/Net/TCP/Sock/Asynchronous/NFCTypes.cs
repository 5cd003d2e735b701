/*
 * Holds byte code values as constants reached through the class name; the constructor is empty.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	public class NFCTypes
	{
		public NFCTypes()
		{
		}

		public const byte NFCHead = 80;

		/// <summary>
		/// At 240, ERROR sits far above the other values in this class.
		/// </summary>
		public const byte ERROR = 240;

		public const byte ReadTags = 34;

		public const byte Authenticate = 22;

		public const byte ReadBlock = 23;

		public const byte WriteBlock = 24;
	}
}

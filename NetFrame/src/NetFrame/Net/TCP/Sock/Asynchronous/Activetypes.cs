/*
 * Holds byte code values as public constants used through the class name; the empty constructor
 * adds nothing, so no instance is needed.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	public class Activetypes
	{
		public Activetypes()
		{
		}

		public const byte INIT_PARAMETER = 0;

		public const byte START_CARRER_DETECTION = 4;

		public const byte STOP_CARRER_DETECTION = 5;

		public const byte RESTART = 6;

		public const byte SIMPLE_FLITER = 7;

		public const byte RSSI_SET = 8;

		public const byte READ_INFO = 64;

		public const byte MODULE_VERSION = 65;

		public const byte RSSI_GET = 72;
	}
}

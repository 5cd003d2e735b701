/*
 * Groups byte code values as public constants read through the class name; the empty constructor
 * adds no state.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	public class FinTypes
	{
		public FinTypes()
		{
		}

		/// <summary>
		/// Because these are const, each value is copied into calling code at compile time, so
		/// changing one means rebuilding every caller that uses it.
		/// </summary>
		public const byte FinHead = 112;

		public const byte FinEnd = 10;

		public const byte MD_VERIFY_SCAN = 24;

		public const byte MD_ENROLL_SCAN = 21;

		public const byte MD_IDENTIFY_FREE = 47;

		/// <summary>
		/// Values above 127 still fit, since a byte holds 0 to 255.
		/// </summary>
		public const byte MD_ADD_USER = 241;

		public const byte MD_READ_USER = 242;

		public const byte MD_DELETE_USER = 243;

		public const byte MD_DEL_ALL_USER = 245;

		public const byte MD_DISCONNECT = 204;

		public const byte MD_GET_TIME = 75;

		public const byte MD_SET_TIME = 74;

		public const byte MD_DEL_TMP = 38;

		public const byte MD_DEL_ALL_TMP = 39;

		public const byte MD_RESET = 208;

		public const byte MD_LOAD_USER_X = 160;

		public const byte MD_RU_FILE_X = 67;

		public const byte MD_WU_FILE_X = 66;

		public const byte MD_RT_FILE_X = 171;

		public const byte MD_WT_FILE_X = 170;

		public const byte MD_SYS_RP = 19;

		public const byte FVersion = 110;

		public const byte SerialNumber = 111;

		public const byte ModuleID = 109;

		public const byte FinNumber = 115;

		public const byte UserNumber = 122;

		public const byte CreateDay = 137;

		public const byte WorkMode = 80;
	}
}

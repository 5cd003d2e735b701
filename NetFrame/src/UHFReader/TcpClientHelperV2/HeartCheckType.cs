/*
 * Lists three forms, encoding string, hex string and byte, valued 0 to 2.
 */
using System;

namespace UHFReader.TcpClientHelperV2
{
	public enum HeartCheckType
	{
		EncodingString,
		HexString,
		Byte
	}
}

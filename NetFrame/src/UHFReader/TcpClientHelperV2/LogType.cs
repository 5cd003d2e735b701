/*
 * Log categories, each tagged with a DescriptionAttribute whose text can be read through
 * reflection for display.
 */
using System.ComponentModel;

namespace UHFReader.TcpClientHelperV2
{
	public enum LogType
	{
		[Description("系统日志")]
		System,
		[Description("服务端类型日志")]
		Server,
		[Description("客户端类型日志")]
		Client,
		[Description("发送数据类型日志")]
		SendData,
		[Description("接收数据类型日志")]
		ReceviedData,
		[Description("发送数据返回结果类型日志")]
		SendDataResult
	}
}

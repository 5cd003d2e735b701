/*
 * Declares an event handler signature that takes a sender and EventArgs.
 */
namespace NetFrame.Net.TCP.Sock.Asynchronous
{
	using System;

	public delegate void InformHandle(object sender, EventArgs e);
}

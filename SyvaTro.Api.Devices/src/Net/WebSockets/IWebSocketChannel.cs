using System;

namespace SyvaTro.Api.Devices.Net.WebSockets
{
	/// <summary>
	/// The message side of a socket: text in through Message, text out through SendMessage.
	/// </summary>
	public interface IWebSocketChannel
	{
		event EventHandler<MessageEventArgs> Message;

		void SendMessage(string message);
	}
}

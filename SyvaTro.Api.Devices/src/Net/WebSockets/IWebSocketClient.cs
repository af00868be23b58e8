/*
 * Adds open, close and error events to the message channel; Open returns a client for chaining.
 */
using System;

namespace SyvaTro.Api.Devices.Net.WebSockets
{
	public interface IWebSocketClient : IWebSocketChannel, IDisposable
	{
		event EventHandler Opened;

		event EventHandler<CloseEventArgs> Closed;

		event EventHandler<ErrorEventArgs> Error;

		IWebSocketClient Open(Uri uri);
	}
}

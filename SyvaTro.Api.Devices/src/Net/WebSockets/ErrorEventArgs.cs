/*
 * Carries the exception raised during connect, receive or send.
 */
using System;

namespace SyvaTro.Api.Devices.Net.WebSockets
{

	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(Exception exception)
		{
			Exception = exception;
		}

		public Exception Exception { get; }
	}
}

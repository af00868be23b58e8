/*
 * Carries the close status code and reason reported when a WebSocket connection ends.
 */
using System;

namespace SyvaTro.Api.Devices.Net.WebSockets
{
	public class CloseEventArgs : EventArgs
	{
		public CloseEventArgs(int code, string reason)
		{
			Code = code;
			Reason = reason;
		}

		public int Code { get; }

		public string Reason { get; }
	}
}

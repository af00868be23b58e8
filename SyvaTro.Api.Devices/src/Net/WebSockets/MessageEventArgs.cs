/*
 * Holds one received message; each constructor sets only one of StringData or BinaryData.
 */
using System;

namespace SyvaTro.Api.Devices.Net.WebSockets
{

	public class MessageEventArgs : EventArgs
	{
		public MessageEventArgs(string stringData)
		{
			StringData = stringData;
		}

		public MessageEventArgs(byte[] binaryData)
		{
			BinaryData = binaryData;
		}

		public string StringData { get; }

		public byte[] BinaryData { get; }
	}
}

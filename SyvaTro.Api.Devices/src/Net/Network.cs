/*
 * Finds the local IP address used to reach a host by opening a TCP connection to the uri's host
 * and port and reading the socket's local endpoint.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SyvaTro.Api.Devices.Net
{
	internal static class Network
	{
		public static async Task<string> GetLocalAddressFromUriAsync(Uri uri)
		{
			try
			{
				using (var tcpSocketClient = new TcpClient())
				{
					await tcpSocketClient.ConnectAsync(uri.Host, uri.Port);
					var socket = tcpSocketClient.Client;
					var endpoint = (System.Net.IPEndPoint)socket.LocalEndPoint;
					var address = endpoint.Address;
					return address.ToString();
				}
			}
			catch (Exception ex)
			{
				// Any failure, including a refused connection, is rethrown with the cause kept as
				// the inner exception.
				throw new PlatformNotSupportedException("Failed to find LocalEndPoint", ex);
			}
		}
	}
}

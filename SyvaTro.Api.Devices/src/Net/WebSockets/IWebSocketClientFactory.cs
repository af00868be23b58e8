/*
 * Factory interface with one method, CreateClient, returning an IWebSocketClient.
 */
namespace SyvaTro.Api.Devices.Net.WebSockets
{
	public interface IWebSocketClientFactory
	{
		IWebSocketClient CreateClient();
	}
}

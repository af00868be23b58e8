/*
 * Builds an HttpMessageHandler from delegating handlers and exposes a DisposeHandler flag
 * alongside it.
 */
using System.Net.Http;

namespace SyvaTro.Api.Devices.Net.Http
{
	public interface IHttpFactory
	{
		HttpMessageHandler CreatePipeline(params DelegatingHandler[] handlers);

		bool DisposeHandler { get; }
	}
}

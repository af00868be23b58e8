/*
 * Builds HttpClient instances that share one inner message handler, wrapped in a chain of
 * delegating handlers. CreatePipeline orders the chain as BeforePipeline entries, then the
 * handlers passed in, then AfterPipeline entries, calling each factory delegate again so each
 * client gets new handler instances. The Create extensions pass DisposeHandler, which is false, so
 * disposing a client leaves the shared handler usable for later clients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace SyvaTro.Api.Devices.Net.Http
{
	public class HttpFactory : IHttpFactory
	{
		private readonly HttpMessageHandler _handler;

		/// <summary>
		/// Shared static instance; entries added to its pipeline lists apply to every client it
		/// creates afterwards.
		/// </summary>
		public static IHttpFactory Default = new HttpFactory();

		public HttpFactory() : this(new HttpClientHandler())
		{
		}

		public List<Func<DelegatingHandler>> BeforePipeline { get; } = new List<Func<DelegatingHandler>>();
		public List<Func<DelegatingHandler>> AfterPipeline { get; } = new List<Func<DelegatingHandler>>();

		public HttpFactory(HttpMessageHandler handler)
		{
			// Only an HttpClientHandler is configured here; any other handler is used exactly as
			// passed.
			var httpClientHandler = handler as HttpClientHandler;
			if (httpClientHandler != null)
			{
				// Cookies are set explicity by caller
				httpClientHandler.UseCookies = false;
				// Decompression is switched on only where the platform reports support for it.
				if (httpClientHandler.SupportsAutomaticDecompression)
				{
					httpClientHandler.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
				}
			}

			_handler = handler;
		}

		public HttpMessageHandler CreatePipeline(params DelegatingHandler[] handlers)
		{
			var allDelegates = BeforePipeline.Select(f => f())
				.Concat(handlers)
				.Concat(AfterPipeline.Select(f => f()));

			// The first handler in the sequence becomes the outermost one, so BeforePipeline
			// entries see each request first.
			return HttpClientFactory.CreatePipeline(_handler, allDelegates);
		}

		public bool DisposeHandler { get; } = false;
	}

	public static class HttpFactoryMethods
	{
		public static HttpClient Create(this IHttpFactory factory, params DelegatingHandler[] handlers)
		{
			return new HttpClient(factory.CreatePipeline(handlers), factory.DisposeHandler);
		}

		public static HttpClient Create(this IHttpFactory factory, Uri baseAddress, params DelegatingHandler[] handlers)
		{
			return new HttpClient(factory.CreatePipeline(handlers), factory.DisposeHandler)
			{
				BaseAddress = baseAddress
			};
		}
	}
}

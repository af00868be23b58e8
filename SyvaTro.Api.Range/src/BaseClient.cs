using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Extensions;

namespace SyvaTro.Api.Range
{
	/// <summary>
	/// A base client for communicating with a SyvaTro Api.
	/// </summary>
	public abstract class BaseClient : IBaseClient
	{
		/// <summary>
		/// The login for the client.
		/// </summary>
		public ILogin Login { get; set; }

		/// <summary>
		/// Holds information about the API the client is configured to communicate with.
		/// </summary>
		public ApiInfo ApiInfo { get; protected set; }

		/// <summary>
		/// The log for this client.
		/// </summary>
		protected ILogger Log { get; }

		/// <summary>
		/// The base URL for this client
		/// </summary>
		public Uri BaseUrl { get; }

		/// <summary>
		/// Instantiates a new instance of <see cref="BaseClient"/>.
		/// </summary>
		/// <param name="logger">The logger</param>
		/// <param name="login">The login to use for access</param>
		/// <param name="baseUrl">the base url to use for communication</param>
		protected BaseClient(ILogger logger, ILogin login, string baseUrl)
		{
			Log = logger;

			Login = login;

			// Throws on a null, malformed or relative URL, so a bad base URL fails at construction
			// rather than on the first request.
			BaseUrl = new Uri(baseUrl);
		}

		/// <summary>
		/// Initializes the client.
		/// </summary>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		/// <returns>An object that will complete when the client has been configured</returns>
		public virtual async Task InitializeAsync(CancellationToken cancellationToken = default(CancellationToken),
			string apiVersion = "1.0")
		{
			// A token already cancelled leaves ApiInfo unset, so every later call that reads
			// ApiInfo.Links will fail until initialization runs again.
			if (cancellationToken.IsCancellationRequested)
				return;

			Log.LogTrace("Retrieving API information from {BaseUrl}", BaseUrl);

			// Every link lookup in derived clients depends on this value, so it must be set before
			// any sub-API is built from it.
			ApiInfo = await GetApiInfoAsync(BaseUrl, cancellationToken, apiVersion).ConfigureAwait(false);

			Log.LogTrace("Initialized API {BaseUrl} with description: {ApiInfoDescription}", BaseUrl, ApiInfo.Description);

			// Formats each link as "GET - sites: <href>" on its own tab-indented line; this is
			// built even when trace logging is off.
			var links = string.Join("\n\t", ApiInfo.Links.Select(kvp => kvp.Value.Method + " - " + kvp.Key + ": " + kvp.Value.Href));

			Log.LogTrace("API links: \n\t{ApiLinksList}", links);
		}

		/// <summary>
		/// Returns the API Information fo the API at a given site URL.
		/// </summary>
		/// <param name="siteUrl">The site URL to retrieve API information from.</param>
		/// <param name="cancellationToken">Token to allow cancelling of the operation.</param>
		/// <param name="apiVersion">The api version to get.</param>
		/// <returns></returns>
		public virtual Task<ApiInfo> GetApiInfoAsync(Uri siteUrl, CancellationToken cancellationToken = default(CancellationToken),
			string apiVersion = "1.0")
		{
			var url = new Uri(siteUrl, @"api");

			// Discovery is sent with no login and no body, so it works before any credentials
			// exist.
			return url.AbsoluteUri.PerformAsync<ApiInfo>("GET", null, null, cancellationToken, apiVersion);
		}

		/// <inheritdoc />
		~BaseClient()
		{
			// The finalizer passes false, so overrides must not touch other managed objects on
			// that path.
			Dispose(false);
		}

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already released everything, so finalization is skipped.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposes the client.
		/// </summary>
		/// <param name="isDisposing"></param>
		protected virtual void Dispose(bool isDisposing)
		{
			ApiInfo = null;
		}
	}
}

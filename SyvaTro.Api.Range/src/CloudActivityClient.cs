/*
 * Builds a client whose activity API exists only after InitializeAsync: the base class fetches API
 * info from the base URL, then an activity API is created from that info and Initialized is
 * raised.
 */
using System;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Apis;

namespace SyvaTro.Api.Range
{
	/// <inheritdoc cref="ICloudActivityClient" />
	public class CloudActivityClient : BaseClient, ICloudActivityClient
	{
		/// <inheritdoc />
		public event EventHandler Initialized;

		/// <inheritdoc />
		public ICloudActivityApi2 ActivityApi { get; private set; }

		/// <summary>
		/// Instantiates a new instance of <see cref="CloudActivityClient"/>.
		/// </summary>
		/// <param name="loggerFactory"></param>
		/// <param name="login"></param>
		/// <param name="baseUrl"></param>
		public CloudActivityClient(ILoggerFactory loggerFactory, ILogin login, string baseUrl) : base(
			loggerFactory.CreateLogger<CloudActivityClient>(), login, baseUrl)
		{
		}


		/// <inheritdoc cref="BaseClient" />
		public override async Task InitializeAsync(CancellationToken cancellationToken = default(CancellationToken),
			string apiVersion = "1.0")
		{
			// Must run first because it fills ApiInfo; with an already-cancelled token the base
			// returns without fetching, so ApiInfo keeps its earlier value.
			await base.InitializeAsync(cancellationToken, apiVersion);

			ActivityApi = new CloudActivityApi2(this, ApiInfo);

			// Raised only after ActivityApi is set, so handlers can use it.
			Initialized?.Invoke(this, EventArgs.Empty);
		}
	}
}

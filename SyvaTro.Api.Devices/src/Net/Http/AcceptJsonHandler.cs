using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace SyvaTro.Api.Devices.Net.Http
{
	// If the caller didn't specify an Accept header,
	// ask for the same media type as the request content.

	internal class AcceptJsonHandler : DelegatingHandler
	{
		/// <summary>
		/// An Accept header already set by the caller is never replaced.
		/// </summary>
		protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			// Requests without content, such as GETs, are left untouched.
			var mediaType = request.Content?.Headers.ContentType?.MediaType;
			if (!request.Headers.Accept.Any() && mediaType != null)
			{
				request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(mediaType));
			}

			return base.SendAsync(request, cancellationToken);
		}
	}
}

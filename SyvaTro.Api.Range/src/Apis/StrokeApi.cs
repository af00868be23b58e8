/*
 * Lists and deletes a session's strokes by following hypermedia links instead of fixed routes.
 * Both methods start from the session's "strokes" link and send the current login from the
 * ILoginApi held by ApiBase, with the API version the caller asks for.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Extensions;

namespace SyvaTro.Api.Range.Apis
{
    using Session = Abstractions.Models.Session.Session;

    /// <summary>
    /// Strokes of a session, reached through the session's "strokes" link; a single stroke lives
    /// at that link plus "/" and its id.
    /// </summary>
    internal class StrokeApi : ApiBase, IStrokeApi
    {
        public StrokeApi(ILoginApi loginApi) : base(loginApi) { }

        public Task<List<Stroke>> GetStrokesAsync(Session session, bool fullMeasurements, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // fullMeasurements is inverted into excludeMeasurements and lowercased, because
            // bool.ToString gives "True" or "False"; full measurements therefore send
            // excludeMeasurements=false.
            var link = session.Links["strokes"].AddOrUpdateQueryParameters(new Dictionary<string, string>
            {
                { "excludeMeasurements", (!fullMeasurements).ToString().ToLowerInvariant() }
            });
            // The list comes from the link helper, called with the current login, the cancellation
            // token and the requested API version.
            return link.GetAllItemsAsync<Stroke>(LoginApi.Login, cancellationToken, apiVersion);
        }

        public Task DeleteStrokeAsync(Session session, Guid strokeId, CancellationToken cancellationToken = default, string apiVersion = "1.0")
        {
            // Builds the DELETE link by hand; the Guid uses its default hyphenated format, giving
            // ".../strokes/" followed by the 36-character id.
            var link = new Link { Href = session.Links["strokes"].Href + "/" + strokeId, Method = HttpRequestType.Delete };
            // Passes null as the second argument of PerformAsync, with the same login, token and
            // version as the list call.
            return link.PerformAsync(LoginApi.Login, null, cancellationToken, apiVersion);
        }
    }
}

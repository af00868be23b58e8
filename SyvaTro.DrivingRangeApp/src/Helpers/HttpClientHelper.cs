/*
 * Sends JSON GET requests through one shared static HttpClient, each wrapped in a Polly timeout
 * policy that cancels the request through the token it hands to the delegate. GetAsync and
 * GetListAsync deserialize the body with Json.NET via DeserializeFromStream and turn any failure,
 * including a timeout or a non-success status, into null. HealthCheckAsync turns failures into
 * false instead. GetWithEtagAsync sends a conditional If-None-Match request and, unlike the
 * others, lets exceptions reach the caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;
using Polly.Timeout;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class HttpClientHelper
    {
        /// <summary>
        /// Static and settable, so every method uses whichever client is assigned at the moment of
        /// the call.
        /// </summary>
        public static System.Net.Http.HttpClient HttpClient { get; set; } = new System.Net.Http.HttpClient();

        /// <summary>
        /// One Json.NET serializer is reused by every deserialization in this class.
        /// </summary>
        private static readonly JsonSerializer _serializer = new JsonSerializer();

        /// <summary>
        /// Expects the body to be a JSON array and returns only its first element. An empty array,
        /// a null body or any exception yields null.
        /// </summary>
        public static async Task<T> GetListAsync<T>(string url, int timeoutInSeconds = 10) where T : class, new()
        {
            // When the time runs out, Polly cancels the token and throws TimeoutRejectedException,
            // which the catch below turns into null.
            var timeoutPolicy = Policy.TimeoutAsync(timeoutInSeconds);

            try
            {
                var response = await timeoutPolicy
                    .ExecuteAsync(ct => HttpClient.GetAsync(url, ct), CancellationToken.None)
                    .ConfigureAwait(false);

                // Throws on a non-2xx status, which sends control to the catch and returns null.
                response.EnsureSuccessStatusCode();

                var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                var content = DeserializeFromStream<T[]>(stream);

                // The comparison with true covers both a null result and an empty array.
                return content?.Any() == true
                    ? content[0]
                    : default;
            }
            catch (Exception)
            {
                return default;
            }
        }

        public static async Task<T> GetAsync<T>(string url, int timeoutInSeconds = 10) where T : class, new()
        {
            var timeoutPolicy = Policy
                .TimeoutAsync(timeoutInSeconds);

            try
            {
                var response = await timeoutPolicy
                    .ExecuteAsync(ct => HttpClient.GetAsync(url, ct), CancellationToken.None)
                    .ConfigureAwait(false);

                response.EnsureSuccessStatusCode();

                var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                return DeserializeFromStream<T>(stream);
            }
            catch (Exception)
            {
                return default;
            }
        }

        /// <summary>
        /// Only exactly 200 counts as healthy; 204, error statuses, exceptions and timeouts all
        /// give false.
        /// </summary>
        public static async Task<bool> HealthCheckAsync(string url, int timeoutInSeconds = 10)
        {
            var timeoutPolicy = Policy
                .TimeoutAsync(timeoutInSeconds);

            try
            {
                var response = await timeoutPolicy
                    .ExecuteAsync(ct => HttpClient.GetAsync(url, ct), CancellationToken.None)
                    .ConfigureAwait(false);

                return response.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns three kinds of result. A 304 gives Data left at default and the etag that was
        /// sent. A success status gives the parsed body and the server's ETag. Any other status
        /// gives null. A timeout surfaces as TimeoutRejectedException.
        /// </summary>
        public static async Task<EtaggedResult<T>> GetWithEtagAsync<T>(string url,
                                                              string etag,
                                                              TimeSpan timeout,
                                                              CancellationToken cancellationToken = default)
        {
            var timeoutPolicy = Policy
                .TimeoutAsync(timeout);

            var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
            // With no known etag the request goes out unconditionally.
            if (!string.IsNullOrEmpty(etag))
            {
                // EntityTagHeaderValue requires a quoted tag, so a bare abc is sent as "abc".
                if (!etag.StartsWith("\"", StringComparison.Ordinal))
                {
                    etag = "\"" + etag + "\"";
                }

                request.Headers.IfNoneMatch.Add(new System.Net.Http.Headers.EntityTagHeaderValue(etag));
            }

            var response = await timeoutPolicy
                .ExecuteAsync(ct => HttpClient.SendAsync(request, ct), cancellationToken)
                .ConfigureAwait(false);

            if (response.StatusCode == HttpStatusCode.NotModified)
            {
                //If etag has not changed, return an EtaggedResult of type T with data unpopulated.
                return new EtaggedResult<T>
                {
                    Etag = etag,
                    Data = default
                };
            }
            else if (response.IsSuccessStatusCode)
            {
                var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                // The ETag value is taken exactly as the server sent it, quotes included, or null
                // if the header is absent.
                var etagHeader = response.Headers.TryGetValues("ETag", out var etagValues)
                    ? etagValues.FirstOrDefault()
                    : null;

                // The class T can be set to "Stream" to avoid downloading it twice.
                if (typeof(T) == typeof(Stream))
                {
                    // The open response stream is handed over undisposed, so the caller owns it
                    // and must dispose it.
                    return new EtaggedResult<T>
                    {
                        Etag = etagHeader,
                        Data = (T)(object)stream
                    };
                }
                else
                {
                    // Ensures the response stream is released once the body has been deserialized.
                    await using (stream)
                    {
                        return new EtaggedResult<T>
                        {
                            Etag = etagHeader,
                            Data = DeserializeFromStream<T>(stream)
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Disposing the StreamReader also closes the given stream, so a stream passed here cannot
        /// be read again afterward.
        /// </summary>
        private static T DeserializeFromStream<T>(Stream stream)
        {
            using var sr = new StreamReader(stream);
            using var jtr = new JsonTextReader(sr);
            return _serializer.Deserialize<T>(jtr);
        }
    }
}

/*
 * Extension methods for HttpClient that fetch and deserialize a response, post an object as JSON
 * with null properties left out, and turn a failed response into an exception that carries the
 * status code and the request. Both GetAsync overloads check the status before reading the body,
 * so a failed call surfaces as HttpRequestExceptionWithStatus rather than as a deserialization
 * error.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace SyvaTro.Api.Devices.Net.Http
{
	public static class HttpExtensions
	{
		public static async Task<T> GetAsync<T>(this HttpClient client, Uri uri, CancellationToken cancellationToken = default(CancellationToken))
		{
			var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			response.EnsureSuccessStatusCodeWithStatus();
			var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			// Every quoted "None" in the body becomes a JSON null before deserializing, wherever
			// it appears, e.g. {"mode":"None"} becomes {"mode":null}.
			body = body.Replace("\"None\"", "null");
			return body.DeserializeAs<T>();
		}

		public static async Task<T> GetAsync<T>(this HttpClient client, string uri, CancellationToken cancellationToken = default(CancellationToken))
		{
			var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			response.EnsureSuccessStatusCodeWithStatus();
			var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
			body = body.Replace("\"None\"", "null");
			return body.DeserializeAs<T>();
		}

		public static HttpResponseMessage EnsureSuccessStatusCodeWithStatus(this HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode)
				return response;

			// Reads the error body synchronously so the server's text can go into the message.
			var content = response.Content.ReadAsStringAsync().Result;

			// Message example: "Response status code does not indicate success:404 (Not Found). "
			// followed by the body.
			throw new HttpRequestExceptionWithStatus($"Response status code does not indicate success:{(int)response.StatusCode} ({response.ReasonPhrase}). {content}")
			{
				StatusCode = response.StatusCode,
				Request = response.RequestMessage
			};
		}

		public static Task<HttpResponseMessage> PostAsync<T>(this HttpClient client, string requestUri, T content)
		{
			return PostAsync(client, requestUri, content, CancellationToken.None);
		}

		public static Task<HttpResponseMessage> PostAsync<T>(this HttpClient client, string requestUri, T content, CancellationToken cancellationToken)
		{
			// NullValueHandling.Ignore drops null-valued properties from the serialized JSON
			// instead of sending them as null.
			return client.PostAsync(requestUri, content, new JsonMediaTypeFormatter
			{
				SerializerSettings = new JsonSerializerSettings
				{
					NullValueHandling = NullValueHandling.Ignore
				}
			}, cancellationToken);
		}
	}

	/// <summary>
	/// StatusCode and Request are only filled in by EnsureSuccessStatusCodeWithStatus; with these
	/// constructors alone, StatusCode stays at its default of 0.
	/// </summary>
	public class HttpRequestExceptionWithStatus : HttpRequestException
	{
		public HttpRequestExceptionWithStatus()
		{
		}

		public HttpRequestExceptionWithStatus(string message) : base(message)
		{
		}

		public HttpRequestExceptionWithStatus(string message, Exception inner) : base(message, inner)
		{
		}

		public HttpStatusCode StatusCode { get; set; }
		public HttpRequestMessage Request { get; set; }
	}
}

// Stands in for GraphQL.Client's GraphQLHttpClient (not served): posts each request as JSON over
// HttpClient and reads the reply's data and errors.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using GraphQL.Client.Abstractions;

namespace GraphQL.Client.Http
{
    public class GraphQLHttpClient : IDisposable
    {
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly GraphQLHttpClientOptions _options;
        private readonly IGraphQLJsonSerializer _serializer;

        public GraphQLHttpClient(string endPoint, IGraphQLJsonSerializer serializer)
        {
            _options = new GraphQLHttpClientOptions { EndPoint = new Uri(endPoint) };
            _serializer = serializer;
        }

        public Task<GraphQLResponse<TResponse>> SendQueryAsync<TResponse>(GraphQLRequest request, CancellationToken cancellationToken = default)
            => SendAsync<TResponse>(request, cancellationToken);

        public Task<GraphQLResponse<TResponse>> SendMutationAsync<TResponse>(GraphQLRequest request, CancellationToken cancellationToken = default)
            => SendAsync<TResponse>(request, cancellationToken);

        /// <summary>
        /// A reply with a status other than success throws HttpRequestException carrying the body.
        /// </summary>
        private async Task<GraphQLResponse<TResponse>> SendAsync<TResponse>(GraphQLRequest request, CancellationToken cancellationToken)
        {
            var httpRequest = request as GraphQLHttpRequest ?? new GraphQLHttpRequest
            {
                Query = request.Query,
                OperationName = request.OperationName,
                Variables = request.Variables
            };

            using var message = httpRequest.ToHttpRequestMessage(_options, _serializer);
            using var reply = await _httpClient.SendAsync(message, cancellationToken).ConfigureAwait(false);
            var body = await reply.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
            if (!reply.IsSuccessStatusCode)
            {
                // A failed status throws HttpRequestException with the body in its message in this
                // stub, unlike GraphQL.Client, which throws its own GraphQLHttpRequestException
                // carrying the status code, the reply headers and the body as separate members.
                throw new HttpRequestException($"GraphQL request failed with {(int)reply.StatusCode} {reply.ReasonPhrase}: {body}", null, reply.StatusCode);
            }

            return _serializer.DeserializeToResponse<TResponse>(body);
        }

        public void Dispose() => _httpClient.Dispose();
    }
}

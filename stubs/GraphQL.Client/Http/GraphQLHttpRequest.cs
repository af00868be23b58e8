// Stands in for GraphQL.Client's GraphQLHttpRequest (not served): a request that builds its own HTTP
// message, so a subclass can add headers.
using System.Net.Http;
using System.Text;
using GraphQL.Client.Abstractions;

namespace GraphQL.Client.Http
{
    public class GraphQLHttpRequest : GraphQLRequest
    {
        /// <summary>
        /// A POST of the serialized request as JSON to the endpoint.
        /// </summary>
        public virtual HttpRequestMessage ToHttpRequestMessage(GraphQLHttpClientOptions options, IGraphQLJsonSerializer serializer)
        {
            return new HttpRequestMessage(HttpMethod.Post, options.EndPoint)
            {
                Content = new StringContent(serializer.SerializeToString(this), Encoding.UTF8, "application/json")
            };
        }
    }
}

// Stands in for GraphQL.Client's Newtonsoft serializer (not served): requests as
// {"query","operationName","variables"} with camelCase names and enums by member name.
using GraphQL.Client.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace GraphQL.Client.Serializer.Newtonsoft
{
    public class NewtonsoftJsonSerializer : IGraphQLJsonSerializer
    {
        private static readonly JsonSerializerSettings RequestSettings = new JsonSerializerSettings
        {
            ContractResolver = new DefaultContractResolver { NamingStrategy = new CamelCaseNamingStrategy() },
            Converters = { new StringEnumConverter() }
        };

        /// <summary>
        /// Only the three request members are written, whatever else a request subclass holds.
        /// </summary>
        public string SerializeToString(GraphQLRequest request) => JsonConvert.SerializeObject(
            new { request.Query, request.OperationName, request.Variables }, RequestSettings);

        /// <summary>
        /// Strings, ISO times among them, are handed on as the server sent them.
        /// </summary>
        public GraphQLResponse<TResponse> DeserializeToResponse<TResponse>(string json)
            => JsonConvert.DeserializeObject<GraphQLResponse<TResponse>>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
    }
}

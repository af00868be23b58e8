// Stands in for GraphQL.Client's IGraphQLJsonSerializer (not served): turns requests into JSON and
// JSON replies into responses.
namespace GraphQL.Client.Abstractions
{
    public interface IGraphQLJsonSerializer
    {
        string SerializeToString(GraphQLRequest request);

        GraphQLResponse<TResponse> DeserializeToResponse<TResponse>(string json);
    }
}

// Stands in for GraphQL.Client's GraphQLRequest (not served): the query text, its operation and variables.
namespace GraphQL
{
    public class GraphQLRequest
    {
        public string Query { get; set; }

        public string OperationName { get; set; }

        public object Variables { get; set; }
    }
}

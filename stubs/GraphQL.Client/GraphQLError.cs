// Stands in for GraphQL.Client's GraphQLError (not served): one entry of a reply's "errors".
namespace GraphQL
{
    public class GraphQLError
    {
        public string Message { get; set; }
    }
}

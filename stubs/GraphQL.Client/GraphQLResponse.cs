// Stands in for GraphQL.Client's GraphQLResponse (not served): the reply's "data" and "errors".
namespace GraphQL
{
    public class GraphQLResponse<T>
    {
        public T Data { get; set; }

        /// <summary>
        /// Null when the reply has no "errors" member.
        /// </summary>
        public GraphQLError[] Errors { get; set; }
    }
}

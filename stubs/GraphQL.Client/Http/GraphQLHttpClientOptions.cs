// Stands in for GraphQL.Client's GraphQLHttpClientOptions (not served): where requests are posted.
using System;

namespace GraphQL.Client.Http
{
    public class GraphQLHttpClientOptions
    {
        public Uri EndPoint { get; set; }
    }
}

/*
 * Create builds an IGraphQLApi from callbacks that supply the login and the endpoint string when
 * needed.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Gql
{
    public static class GraphQLApiFactory
    {
        public delegate IGraphQLApi Create(Func<ILogin> loginFunc, Func<string> graphQLEndpointFunc);
    }
}

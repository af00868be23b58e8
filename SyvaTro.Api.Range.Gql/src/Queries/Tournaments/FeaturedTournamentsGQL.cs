/*
 * Builds the FeaturedTournaments query with no variables. Like the other requests, it throws when
 * turned into an HTTP message if the login is null or its token has expired.
 */
using System;
using System.Net.Http;
using GraphQL;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;
using GraphQL.Client.Abstractions;
using SyvaTro.Api.Range.Gql.Queries;
using SyvaTro.Api.Range.Gql;


namespace SyvaTro.Api.Range.Gql.Queries.Tournaments{
public class FeaturedTournamentsGQL : BaseRequest {
public FeaturedTournamentsGQL(Func<ILogin> loginFunc) : base(loginFunc) {
Query = ReadQuery("tournaments-featured.graphql");
OperationName = "FeaturedTournaments";
}
}}

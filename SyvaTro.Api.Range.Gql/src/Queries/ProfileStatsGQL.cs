/*
 * Builds the ProfileStat query. It has no variables, so only the query text, the operation name
 * and the login's Bearer token are sent.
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


namespace SyvaTro.Api.Range.Gql.Queries{
public class ProfileStatsGQL : BaseRequest {
public ProfileStatsGQL(Func<ILogin> loginFunc) : base(loginFunc) {

Query = ReadQuery("profile-stats.graphql");
OperationName = "ProfileStat";
}
}
}

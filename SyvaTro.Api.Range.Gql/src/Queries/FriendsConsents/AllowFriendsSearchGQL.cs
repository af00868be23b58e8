/*
 * Builds the AllowSearch mutation for the profile-search consent setting.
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
using SyvaTro.Api.Range.Gql.Models;


namespace SyvaTro.Api.Range.Gql.Queries.FriendsConsents{
public class AllowFriendsSearchGQL : BaseRequest {
public AllowFriendsSearchGQL(AllowProfileSearch allowSearchType, Func<ILogin> loginFunc) : base(loginFunc) {
// The enum is sent as its member name in a string, so renaming an AllowProfileSearch member
// changes the value the server receives.
var allowSearch = allowSearchType.ToString();
Query = ReadQuery("friends-allow-search-mutation.graphql");
OperationName = "AllowSearch";
Variables = new { allowSearch = allowSearch};
}
}
}

/*
 * Builds the ShowFullNameForFriends mutation. Like the email consent request, it sends one boolean
 * named show, but it loads a different query file.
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


namespace SyvaTro.Api.Range.Gql.Queries.FriendsConsents{
public class FriendsShowFullNameFriendsGQL : BaseRequest {
public FriendsShowFullNameFriendsGQL(bool show, Func<ILogin> loginFunc) : base(loginFunc) {
Query = ReadQuery("friends-show-fullname-friends-mutation.graphql");
OperationName = "ShowFullNameForFriends";
Variables = new { show = show };
}
}
}

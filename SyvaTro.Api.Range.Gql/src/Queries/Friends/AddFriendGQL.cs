/*
 * Builds the AddFriend mutation, sending the given friend id as its only variable along with the
 * current login's Bearer token.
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


namespace SyvaTro.Api.Range.Gql.Queries.Friends{
public class AddFriendGQL : BaseRequest {
public AddFriendGQL(string friendId, Func<ILogin> loginFunc) : base(loginFunc) {
Query = ReadQuery("friends-add.graphql");
OperationName = "AddFriend";
Variables = new { friendId = friendId };
}
}
}

/*
 * Builds one request that acts on a friendship by id; the chosen action decides which query file
 * is loaded.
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
public class FriendshipRequestGQL : BaseRequest {
public FriendshipRequestGQL(string friendshipId, FriendshipRequestType requestType, Func<ILogin> loginFunc) : base(loginFunc) {
// All three actions share the FriendshipRequest operation name and the friendshipId variable. Any
// other enum value throws before the request is built.
Query = requestType switch {
FriendshipRequestType.Accept => ReadQuery("friends-accept.graphql"),
FriendshipRequestType.Cancel => ReadQuery("friends-cancel.graphql"),
FriendshipRequestType.Decline => ReadQuery("friends-decline.graphql"),
_ => throw new NotImplementedException("Friendship request type not implemented")
};
OperationName = "FriendshipRequest";
Variables = new { friendshipId };
}
}
}

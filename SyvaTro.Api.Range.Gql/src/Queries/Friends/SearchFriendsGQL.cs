/*
 * Builds the paged SearchFriends query from a search term plus take and skip. Unlike the activity
 * list, none of these has a default, so callers must pass all three.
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
public class SearchFriendsGQL : BaseRequest {
public SearchFriendsGQL(string searchTerm, int take, int skip, Func<ILogin> loginFunc) : base(loginFunc) {
Query = ReadQuery("friends-search.graphql");
OperationName = "SearchFriends";
Variables = new { searchTerm = searchTerm, take = take, skip = skip};
}
}
}

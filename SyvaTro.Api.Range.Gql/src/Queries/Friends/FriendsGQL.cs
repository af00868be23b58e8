/*
 * Builds the MyFriends query, which has no variables, so the request carries only the query text,
 * the operation name and the login's Bearer token.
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
public class FriendsGQL : BaseRequest {
public FriendsGQL(Func<ILogin> loginFunc) : base(loginFunc) {
Query = ReadQuery("friends-all.graphql");
OperationName = "MyFriends";
}
}}

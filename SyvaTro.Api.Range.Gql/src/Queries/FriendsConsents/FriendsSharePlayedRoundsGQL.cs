/*
 * Builds the SharePlayedRounds mutation, sending the boolean as the share variable. The same
 * request covers both turning sharing on and turning it off.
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
public class FriendsSharePlayedRoundsGQL : BaseRequest {
public FriendsSharePlayedRoundsGQL(bool share, Func<ILogin> loginFunc) : base(loginFunc) {
Query = ReadQuery("friends-share-played-rounds-mutation.graphql");
OperationName = "SharePlayedRounds";
Variables = new {share = share };
}
}
}

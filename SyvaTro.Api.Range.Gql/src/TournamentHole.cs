/*
 * Data model that pairs a hole number with a pin id string; a missing holeNumber reads as 0.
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



namespace SyvaTro.Api.Range.Gql{
public class TournamentHole {
[JsonProperty("holeNumber")] public int holeNumber {get;set;}
[JsonProperty("pinId")] public string pinId {get;set;}
}}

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
/// <summary>
/// Data model for tournament game settings. fairway, green, wind and putting are plain strings,
/// while pin, mulligan and attemptsOnLeaderboard map to their own model types.
/// </summary>
public class TournamentGameSettings {
[JsonProperty("fairway")] public string fairway {get;set;}
[JsonProperty("green")] public string green {get;set;}
[JsonProperty("pin")] public Pins pin {get;set;}
[JsonProperty("mulligan")] public Mulligans mulligan {get;set;}
[JsonProperty("wind")] public string wind {get;set;}
[JsonProperty("putting")] public string putting {get;set;}
/// <summary>
/// gimmeDistance and attemptsPerRound are value types, so they read as 0 when absent.
/// </summary>
[JsonProperty("gimmeDistance")] public float gimmeDistance {get;set;}
[JsonProperty("attemptsPerRound")] public int attemptsPerRound {get;set;}
[JsonProperty("attemptsOnLeaderboard")] public Attempts attemptsOnLeaderboard {get;set;}
}}

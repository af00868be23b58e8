/*
 * Data model for one team in a response: its number and colour as strings, a nullable hcp value
 * and its list of players.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using GraphQL;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using Newtonsoft.Json;
using SyvaTro.Api.Range.Abstractions.Authentication;
using GraphQL.Client.Abstractions;
using SyvaTro.Api.Range.Gql.Queries;



namespace SyvaTro.Api.Range.Gql{
public class TeamPlayerInfo {
[JsonProperty("teamNumber")] public string teamNumber {get;set;}
[JsonProperty("color")] public string color {get;set;}
/// <summary>
/// Nullable, so a missing hcp stays null rather than reading as 0.
/// </summary>
[JsonProperty("hcp")] public float? hcp {get;set;}
[JsonProperty("players")] public List<PlayerInfo> players {get;set;}
}}

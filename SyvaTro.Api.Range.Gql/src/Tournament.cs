/*
 * Data model for a tournament returned by GraphQL; it implements Node. Each property maps to the
 * JSON field named in its attribute. Nested objects such as rounds, facilities, participants and
 * the leaderboard deserialise into their own model types.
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
public class Tournament : Node {
[JsonProperty("id")] public string id {get;set;}
/// <summary>
/// The bool flags here (active, availableEverywhere, the three isXTournament flags and openForAll)
/// read as false when their field is missing.
/// </summary>
[JsonProperty("active")] public bool active {get;set;}
[JsonProperty("advancedSettings")] public AdvancedSettings advancedSettings {get;set;}
[JsonProperty("availableEverywhere")] public bool availableEverywhere {get;set;}
[JsonProperty("backgroundImage")] public Image backgroundImage {get;set;}
[JsonProperty("description")] public string description {get;set;}
[JsonProperty("duration")] public string duration {get;set;}
/// <summary>
/// endDate, startDate, createdAt and duration are kept as raw strings, so callers parse them
/// themselves.
/// </summary>
[JsonProperty("endDate")] public string endDate {get;set;}
/// <summary>
/// gameType, hcpKind, kind and state are enums. Newtonsoft matches a JSON string to a member by
/// name, so a value the enum lacks makes deserialisation fail.
/// </summary>
[JsonProperty("gameType")] public GameTypes gameType {get;set;}
[JsonProperty("hcpKind")] public HcpKind hcpKind {get;set;}
[JsonProperty("isFacilityTournament")] public bool isFacilityTournament {get;set;}
[JsonProperty("isGlobalTournament")] public bool isGlobalTournament {get;set;}
[JsonProperty("isPrivateTournament")] public bool isPrivateTournament {get;set;}
[JsonProperty("leaderboardParameters")] public LeaderboardParameters leaderboardParameters {get;set;}
[JsonProperty("name")] public string name {get;set;}
[JsonProperty("kind")] public TournamentKind kind {get;set;}
/// <summary>
/// rounds holds each round's own dates and settings. numberOfRounds is a separate integer that
/// reads as 0 when absent, and nothing here ties it to the list's count.
/// </summary>
[JsonProperty("rounds")] public List<TournamentRound> rounds {get;set;}
[JsonProperty("availableOn")] public List<Facility> availableOn {get;set;}
[JsonProperty("participants")] public Invitations participants {get;set;}
[JsonProperty("leaderboard")] public GetMultiRoundTournamentLeaderboardResponse leaderboard {get;set;}
[JsonProperty("facility")] public Facility facility {get;set;}
[JsonProperty("createdAt")] public string createdAt {get;set;}
/// <summary>
/// dbId is a separate string field from the Node id above; both are kept as sent.
/// </summary>
[JsonProperty("dbId")] public string dbId {get;set;}
[JsonProperty("scoreOptions")] public ScoreOptions scoreOptions {get;set;}
[JsonProperty("numberOfRounds")] public int numberOfRounds {get;set;}
[JsonProperty("state")] public TournamentState state {get;set;}
[JsonProperty("startDate")] public string startDate {get;set;}
[JsonProperty("openForAll")] public bool openForAll {get;set;}
[JsonProperty("owner")] public DbRef owner {get;set;}
[JsonProperty("partnerKeys")] public List<string> partnerKeys {get;set;}
[JsonProperty("requirements")] public List< Requirement> requirements {get;set;}
}}

/*
 * Data model for one tournament round, with its course, dates, round period and basic and advanced
 * settings.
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
public class TournamentRound {
[JsonProperty("course")] public Course course {get;set;}
/// <summary>
/// roundNumber is nullable, so a missing number stays null, unlike the non-nullable numberOfRounds
/// on Tournament.
/// </summary>
[JsonProperty("roundNumber")] public int? roundNumber {get;set;}
[JsonProperty("roundDuration")] public string roundDuration {get;set;}
/// <summary>
/// The dates and roundDuration are raw strings, left for the caller to parse.
/// </summary>
[JsonProperty("startDate")] public string startDate {get;set;}
[JsonProperty("endDate")] public string endDate {get;set;}
[JsonProperty("id")] public string id {get;set;}
[JsonProperty("name")] public string name {get;set;}
[JsonProperty("backgroundImage")] public string backgroundImage {get;set;}
/// <summary>
/// Besides the nested course object, the round also carries the course's identifier, version and
/// name as flat strings.
/// </summary>
[JsonProperty("courseIdentifier")] public string courseIdentifier {get;set;}
[JsonProperty("courseVersion")] public string courseVersion {get;set;}
[JsonProperty("courseName")] public string courseName {get;set;}
[JsonProperty("roundPeriod")] public RoundPeriod roundPeriod {get;set;}
[JsonProperty("settings")] public RoundSettings settings {get;set;}
[JsonProperty("advancedSettings")] public AdvancedSettings advancedSettings {get;set;}
}}

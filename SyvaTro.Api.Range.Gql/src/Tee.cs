/*
 * Data model for a tee read from GraphQL JSON, with name, kind, group id and gender as strings.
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
public class Tee {
[JsonProperty("groupId")] public string groupId {get;set;}
[JsonProperty("kind")] public string kind {get;set;}
[JsonProperty("name")] public string name {get;set;}
/// <summary>
/// par, slope, courseRating and courseDistance are value types, so an absent field reads as 0,
/// which cannot be told apart from a real 0.
/// </summary>
[JsonProperty("par")] public int par {get;set;}
[JsonProperty("courseRating")] public float courseRating {get;set;}
[JsonProperty("slope")] public int slope {get;set;}
[JsonProperty("courseDistance")] public float courseDistance {get;set;}
[JsonProperty("gender")] public string gender {get;set;}
}}

/*
 * Data model for a tee summary. Unlike Tee, slope and par are floats, and rating and distance use
 * shorter field names, so the two types are not interchangeable when mapping JSON.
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
public class TeeInfoWithoutHoles {
[JsonProperty("name")] public string name {get;set;}
[JsonProperty("slope")] public float slope {get;set;}
[JsonProperty("rating")] public float rating {get;set;}
[JsonProperty("par")] public float par {get;set;}
[JsonProperty("distance")] public float distance {get;set;}
[JsonProperty("gender")] public string gender {get;set;}
}}

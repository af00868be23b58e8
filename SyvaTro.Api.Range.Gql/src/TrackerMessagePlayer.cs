/*
 * Data model for a player in a tracker message: an id, a name and an isTempAccount flag that reads
 * as false when the field is missing.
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
public class TrackerMessagePlayer {
[JsonProperty("id")] public string id {get;set;}
[JsonProperty("name")] public string name {get;set;}
[JsonProperty("isTempAccount")] public bool isTempAccount {get;set;}
}}

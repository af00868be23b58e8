/*
 * Data model that binds a list of string tags, a position and a world location from GraphQL JSON.
 * Each property maps to the field named in its JsonProperty attribute, and absent fields stay
 * null.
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
public class TaggedPosition {
[JsonProperty("tags")] public List<string> tags {get;set;}
[JsonProperty("position")] public PositionSimple position {get;set;}
[JsonProperty("worldLocation")] public LatLon worldLocation {get;set;}
}}

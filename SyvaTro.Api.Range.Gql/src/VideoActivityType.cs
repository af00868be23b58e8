/*
 * Data model for a video activity; it implements PlayerActivity and Node.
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
public class VideoActivityType : PlayerActivity, Node {
[JsonProperty("sessionId")] public string sessionId {get;set;}
[JsonProperty("videoId")] public string videoId {get;set;}
[JsonProperty("measurementId")] public string measurementId {get;set;}
[JsonProperty("thumbnailUrl")] public string thumbnailUrl {get;set;}
/// <summary>
/// The URLs and the session, video and measurement ids are plain strings. time is a DateTimeOffset,
/// so the offset sent by the server is kept.
/// </summary>
[JsonProperty("videoUrl")] public string videoUrl {get;set;}
[JsonProperty("id")] public string id {get;set;}
[JsonProperty("time")] public DateTimeOffset time {get;set;}
[JsonProperty("kind")] public ActivityKind kind {get;set;}
}}

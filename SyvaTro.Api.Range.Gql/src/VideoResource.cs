/*
 * Data model for one stored video file: its URIs, width, height, a size value, a sha256 string and
 * a kind.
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
public class VideoResource {
[JsonProperty("cdnUri")] public string cdnUri {get;set;}
[JsonProperty("metaUri")] public string metaUri {get;set;}
[JsonProperty("metaCdnUri")] public string metaCdnUri {get;set;}
[JsonProperty("width")] public int width {get;set;}
[JsonProperty("height")] public int height {get;set;}
/// <summary>
/// size is a float, not an integer. width, height and size read as 0 when absent, and sha256 is
/// kept exactly as the string sent.
/// </summary>
[JsonProperty("size")] public float size {get;set;}
[JsonProperty("sha256")] public string sha256 {get;set;}
[JsonProperty("kind")] public string kind {get;set;}
[JsonProperty("uri")] public string uri {get;set;}
}}

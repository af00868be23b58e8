/*
 * Data model for a test activity deserialised from GraphQL JSON; it implements PlayerActivity and
 * Node.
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
public class TestActivity : PlayerActivity, Node {
[JsonProperty("avgScore")] public float avgScore {get;set;}
[JsonProperty("dynamicReportPath")] public string dynamicReportPath {get;set;}
[JsonProperty("name")] public string name {get;set;}
/// <summary>
/// testResult has no JsonProperty attribute, so Newtonsoft matches it by its own property name,
/// ignoring case when deserialising.
/// </summary>
public TestResult testResult {get;set;}
[JsonProperty("id")] public string id {get;set;}
[JsonProperty("time")] public DateTimeOffset time {get;set;}
[JsonProperty("kind")] public ActivityKind kind {get;set;}
}}

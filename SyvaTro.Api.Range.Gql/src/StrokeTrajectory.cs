/*
 * Data model for a stroke trajectory read from GraphQL JSON through Newtonsoft. Each property
 * binds to the field named in its JsonProperty attribute, and each list stays null when its field
 * is absent.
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
public class StrokeTrajectory {
/// <summary>
/// The type refers to itself, so a nested trajectory of the same shape can appear under clone. It
/// is null when that field is missing.
/// </summary>
[JsonProperty("clone")] public StrokeTrajectory clone {get;set;}
[JsonProperty("kind")] public string kind {get;set;}
[JsonProperty("xFit")] public List<float> xFit {get;set;}
[JsonProperty("yFit")] public List<float> yFit {get;set;}
[JsonProperty("zFit")] public List<float> zFit {get;set;}
[JsonProperty("spinRateFit")] public List<float> spinRateFit {get;set;}
[JsonProperty("spinRateEffectiveFit")] public List<float> spinRateEffectiveFit {get;set;}
[JsonProperty("timeInterval")] public List<float> timeInterval {get;set;}
[JsonProperty("timeIntervalActual")] public List<float> timeIntervalActual {get;set;}
[JsonProperty("measuredTimeInterval")] public List<float> measuredTimeInterval {get;set;}
[JsonProperty("validTimeInterval")] public List<float> validTimeInterval {get;set;}
/// <summary>
/// Nullable, so a missing or null trackingPercentage stays null instead of becoming 0.
/// </summary>
[JsonProperty("trackingPercentage")] public float? trackingPercentage {get;set;}
}}

/*
 * Data model for a UTM coordinate read from GraphQL JSON. It includes string forms supplied by the
 * server and ellipsoid constants, whose JSON names keep their underscores.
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
public class UTM {
[JsonProperty("asString")] public string asString {get;set;}
/// <summary>
/// easting, northing and longZone are nullable, so an absent coordinate stays null.
/// equatorial_Radius and inverse_Flattening are plain floats and read as 0 when missing.
/// </summary>
[JsonProperty("easting")] public float? easting {get;set;}
[JsonProperty("northing")] public float? northing {get;set;}
[JsonProperty("longZone")] public int? longZone {get;set;}
[JsonProperty("latZone")] public string latZone {get;set;}
/// <summary>
/// These string forms arrive from the server already formatted; this type computes nothing from
/// easting or northing.
/// </summary>
[JsonProperty("toCentimeterString")] public string toCentimeterString {get;set;}
[JsonProperty("toRoundedString")] public string toRoundedString {get;set;}
[JsonProperty("equatorial_Radius")] public float equatorial_Radius {get;set;}
[JsonProperty("inverse_Flattening")] public float inverse_Flattening {get;set;}
[Obsolete("UTM coordinates may now work within the Universal Polar Stereographic. Coordinates will always be within bounds.")]
[JsonProperty("withinCoordinateSystemBounds")] public bool withinCoordinateSystemBounds {get;set;}
[JsonProperty("systemType")] public Utm_Type systemType {get;set;}
}}

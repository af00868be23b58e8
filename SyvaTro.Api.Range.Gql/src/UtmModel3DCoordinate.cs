/*
 * Data model holding four float lists: modelOrigin, siteOrigin, siteReference and transform. No
 * length or layout is enforced here, and each list is null when its field is absent.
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
public class UtmModel3DCoordinate {
[JsonProperty("modelOrigin")] public List<float> modelOrigin {get;set;}
[JsonProperty("siteOrigin")] public List<float> siteOrigin {get;set;}
[JsonProperty("siteReference")] public List<float> siteReference {get;set;}
[JsonProperty("transform")] public List<float> transform {get;set;}
}}

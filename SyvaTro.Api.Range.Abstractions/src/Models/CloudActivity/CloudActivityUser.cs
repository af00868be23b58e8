/*
 * Identifies the user of a cloud activity by id alone.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.CloudActivity
{
	using System;
	using Newtonsoft.Json;

    public class CloudActivityUser
	{
		[JsonProperty("id")]
		public string Id { get; set; }
	}
}

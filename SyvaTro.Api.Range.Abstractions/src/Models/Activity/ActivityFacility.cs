/*
 * Names the facility of an activity by id and name.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Activity
{
    using System;
    using Newtonsoft.Json.Linq;
    public class ActivityFacility
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}

/*
 * Wraps a facility list read from the JSON "items" array.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility {

    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class FacilityResponse {

        [JsonProperty(PropertyName="items")]
        public IList<Facility> Facilities { get; set; }
    }
}

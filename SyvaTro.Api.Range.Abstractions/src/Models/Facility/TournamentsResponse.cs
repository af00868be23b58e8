/*
 * Wraps a tournament list read from the JSON "items" array.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility {

    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class TournamentsResponse {

        [JsonProperty(PropertyName="items")]
        public IList<Tournament> Tournaments { get; set; }
    }
}

/*
 * Minimal facility identity: id, name and facility key.
 */
using System;
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Facility
{
    public class FacilityInfo
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string FacilityKey { get; set; }
    }
}

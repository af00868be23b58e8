namespace SyvaTro.Api.Range.Abstractions.Models.Facility
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class DbRef 
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Facility names are serialized with the serializer's own naming, since no property carries a
    /// JsonProperty name.
    /// </summary>
    public class Facility : LinkObject
    {
        public string Id { get; set; }
        
        public string Name { get; set; }

        /// <summary>
        /// Functions is optional, and may be null.
        /// Functions may also be empty.
        /// </summary>
        public List<string> Functions { get; set; }

        /// <summary>
        /// FacilityKey is a separate value from Id and is also carried on FacilityInfo.
        /// </summary>
        public string FacilityKey { get; set; }
    }
}

/*
 * A tournament tied to a facility by DbRef, with type-specific settings kept as an untyped JSON
 * object.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility {

    using System;
    using Newtonsoft.Json.Linq;

    public class Tournament : LinkObject {

        public string Id { get; set; }

        public string Name { get; set; }

        public DbRef Facility { get; set; }

        public string Type { get; set; }

        public JObject TournamentData { get; set; }
    }
}

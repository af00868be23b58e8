/*
 * An installation with its own id, name and type, plus two DbRef links: one to its facility and
 * one read from the JSON key "installation".
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility {

    using Newtonsoft.Json;

    public class Installation : LinkObject {

        public string Id { get; set; }

        public string Name { get; set; }

        public DbRef Facility { get; set; }

        /// <summary>
        /// The type of the installation
        /// </summary>
        public string Type { get; set; }

        [JsonProperty(PropertyName="installation")]
        public DbRef InstallationRef { get; set; }
    }
}

/*
 * Describes a simulator bay by id, name, description and serial number.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility {

    public class SimulatorInstallation {

        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string SerialNumber { get; set; }
    }
}

/*
 * Groups a facility's info with its list of simulator installations as bays.
 */
namespace SyvaTro.Api.Range.Abstractions.Models.Facility
{
    using System.Collections.Generic;

    public class FacilityModel
    {
        public FacilityInfo Facility { get; set; }
        public IList<SimulatorInstallation> Bays { get; set; }
    }
}

/*
 * Groups the optional diagnostics for a baseball measurement: pitch and hit trajectory residuals,
 * radar signal figures, harmonic noise severity values, the tracking setup and the leveling
 * status. Extra keys go in Data.
 */
namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class Diagnostics : IExtensibleData
    {
        public TrajectoryResiduals PitchTrajectoryResiduals { get; set; }

        public TrajectoryResiduals HitTrajectoryResiduals { get; set; }

        public DiagnosticData TrackRcs { get; set; }

        public DiagnosticData AmbiguityResolvingResiduals { get; set; }

        public List<DiagnosticData> ChannelSnr { get; set; }

        public List<DiagnosticData> ChannelIr { get; set; }

        public List<uint> HarmonicNoiseSeverity { get; set; }

        public SyvaTroSetup TrackingConditions { get; set; }

        public LevelingStatus LevelingStatus { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class Pitch : IExtensibleData
    {
        public PitchRelease Release { get; set; }

        public PitchLocation Location { get; set; }

        public PitchTrajectory Trajectory { get; set; }

        /// <summary>
        /// The Syvatro Pitch FX data
        /// </summary>
        public PfxData PfxData { get; set; }

        public ObservedPoint LastMeasured { get; set; }

        public ObservedPoint FlatImpactData { get; set; }

        /// <summary>
        /// Percentage drop of speed from beginning to end of tracked trajectory
        /// </summary>
        public double? SpeedDrop { get; set; }

        /// <summary>
        /// No unit given.
        /// </summary>
        public double? EffectiveVelocity { get; set; }

        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

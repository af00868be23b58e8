namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class PitchTrajectory : IExtensibleData
    {
        /// <summary>
        /// Biggest diff between fit and data
        /// </summary>
        public double? VerticalBreak { get; set; }

        /// <summary>
        /// No unit given.
        /// </summary>
        public double? InducedVerticalBreak { get; set; }

        /// <summary>
        /// Biggest diff between fit and data backwards
        /// </summary>
        public double? HorizontalBreak { get; set; }

        /// <summary>
        /// Trajectory fit used for calculations
        /// </summary>
        public Trajectory Fit { get; set; }

        /// <summary>
        /// Separate from the Pitch list.
        /// </summary>
        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class HitTrajectory : IExtensibleData
    {
        /// <summary>
        /// Position of the hit ball measured at 110 feet
        /// </summary>
        public ObservedPoint HitAt110Feet { get; set; }

        /// <summary>
        /// Max height of the hit ball
        /// </summary>
        public ObservedPoint MaxHeight { get; set; }

        /// <summary>
        /// Trajectory fit of the hit ball
        /// </summary>
        public Trajectory Fit { get; set; }

        /// <summary>
        /// Separate from the parent Hit list.
        /// </summary>
        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class PitchRelease : IExtensibleData
    {
        /// <summary>
        /// Speed of the pitch
        /// Unit :: m/s
        /// </summary>
        public double? Speed { get; set; }

        /// <summary>
        /// Angle
        /// Unit :: deg
        /// </summary>
        public double? Angle { get; set; }

        /// <summary>
        /// Direction
        /// Unit :: deg
        /// </summary>
        public double? Direction { get; set; }

        /// <summary>
        /// Spin rate of the pitch
        /// Unit :: rpm
        /// </summary>
        public double? SpinRate { get; set; }

        /// <summary>
        /// Spin axis
        /// Unit :: rad
        /// </summary>
        public double? SpinAxis { get; set; }

        /// <summary>
        /// Set on their own; nothing here keeps them equal to sin and cos of SpinAxis.
        /// </summary>
        public double? SpinAxisSin { get; set; }

        public double? SpinAxisCos { get; set; }

        /// <summary>
        /// Free text, not a number.
        /// </summary>
        public string SpinAxisTilt { get; set; }

        /// <summary>
        /// Height of pitcher release
        /// Unit :: m
        /// </summary>
        public double? Height { get; set; }

        /// <summary>
        /// Side of global throw
        /// Unit :: m
        /// </summary>
        public double? Side { get; set; }

        /// <summary>
        /// Extension of pitcher release
        /// Unit :: m
        /// </summary>
        public double? Extension { get; set; }


        /// <summary>
        /// Nullable; null means no spin vector.
        /// </summary>
        public Vector3D? SpinUnitVector { get; set; }


        /// <summary>
        /// Per-release list, separate from the Pitch and Measurement lists.
        /// </summary>
        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class HitLaunch : IExtensibleData
    {
        /// <summary>
        /// Speed of the ball
        /// Unit :: m/s
        /// </summary>
        public double? Speed { get; set; }

        /// <summary>
        /// Launcg angle of ball
        /// Unit :: deg
        /// </summary>
        public double? Angle { get; set; }

        /// <summary>
        /// Direction ofglobal throw
        /// Unit :: deg
        /// </summary>
        public double? Direction { get; set; }

        /// <summary>
        /// Spin rate of the ball
        /// Unit :: rpm
        /// </summary>
        public double? SpinRate { get; set; }

        /// <summary>
        /// Spin axix of ball
        /// Unit :: rad
        /// </summary>
        public double? SpinAxis { get; set; }

        /// <summary>
        /// Sine and cosine are kept beside SpinAxis, which is in radians, and are set on their own.
        /// </summary>
        public double? SpinAxisSin { get; set; }

        public double? SpinAxisCos { get; set; }

        /// <summary>
        /// Free text, not a number.
        /// </summary>
        public string SpinAxisTilt { get; set; }

        /// <summary>
        /// Nullable struct; null means no spin vector was given.
        /// </summary>
        public Vector3D? SpinUnitVector { get; set; }

        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

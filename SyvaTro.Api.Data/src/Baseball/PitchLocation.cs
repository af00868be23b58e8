namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class PitchLocation : IExtensibleData
    {
        /// <summary>
        /// Time of Front Of Plate
        /// Unit :: s
        /// </summary>
        public double? Time { get; set; }

        /// <summary>
        /// Speed of pitch at Front Of Plate
        /// Unit :: m/s
        /// </summary>
        public double? Speed { get; set; }

        /// <summary>
        /// Height of pitch at Front Of Plate
        /// </summary>
        public double? Height { get; set; }

        /// <summary>
        /// Side of pitch at Front Of Plate
        /// Unit :: m
        /// </summary>
        public double? Side { get; set; }

        /// <summary>
        /// Vertical angle
        /// Unit :: deg
        /// </summary>
        public double? VerticalApproachAngle { get; set; }

        /// <summary>
        /// Horizontal angle
        /// Unit :: deg
        /// </summary>
        public double? HorizontalApproachAngle { get; set; }

        public string[] ReducedAccuracy { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

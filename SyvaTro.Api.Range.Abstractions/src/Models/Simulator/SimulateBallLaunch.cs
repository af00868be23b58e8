/*
 * Describes a ball launch for simulation with five numeric values, and offers named presets.
 */
using Newtonsoft.Json;

namespace SyvaTro.Api.Range.Abstractions.Models.Simulator
{
    public class SimulateBallLaunch
    {
        [JsonProperty("ballSpeed")]
        public double BallSpeed { get; set; }

        [JsonProperty("launchAngle")]
        public double LaunchAngle { get; set; }

        [JsonProperty("launchDirection")]
        public double LaunchDirection { get; set; }

        [JsonProperty("spinRate")]
        public double SpinRate { get; set; }

        [JsonProperty("spinAxis")]
        public double SpinAxis { get; set; }

        /// <summary>
        /// Each preset is an expression-bodied property that builds a new instance on every read,
        /// so changing a returned object never alters later reads.
        /// </summary>
        [JsonIgnore]
        public static SimulateBallLaunch Default => new SimulateBallLaunch
        {
            BallSpeed = 33.0d,
            LaunchAngle = 10.0d,
            LaunchDirection = 2.0d,
            SpinRate = 1000.0d,
            SpinAxis = -2.0d
        };

        /// <summary>
        /// All presets share LaunchDirection 2.0 and SpinAxis -2.0 and differ in speed, launch
        /// angle and spin rate; Driver has the highest ball speed, and SixIron has the highest
        /// launch angle and spin rate.
        /// </summary>
        [JsonIgnore]
        public static SimulateBallLaunch Driver => new SimulateBallLaunch
        {
            BallSpeed = 74.65d,
            LaunchAngle = 10.9d,
            LaunchDirection = 2.0d,
            SpinRate = 2686.0d,
            SpinAxis = -2.0d
        };

        [JsonIgnore]
        public static SimulateBallLaunch SixIron => new SimulateBallLaunch
        {
            BallSpeed = 41.12d,
            LaunchAngle = 14.1d,
            LaunchDirection = 2.0d,
            SpinRate = 6231.0d,
            SpinAxis = -2.0d
        };

        [JsonIgnore]
        public static SimulateBallLaunch ThreeWood => new SimulateBallLaunch
        {
            BallSpeed = 47.83d,
            LaunchAngle = 9.2d,
            LaunchDirection = 2.0d,
            SpinRate = 3655.0d,
            SpinAxis = -2.0d
        };
    }
}

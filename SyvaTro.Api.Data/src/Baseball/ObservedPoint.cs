namespace SyvaTro.Api.Data.Baseball
{
    using System.Collections.Generic;

    public class ObservedPoint : IExtensibleData
    {
        /// <summary>
        /// World time (s)
        /// </summary>
        public double? Time { set; get; }

        /// <summary>
        /// World position (m)
        /// </summary>
        public Vector3D? Position { set; get; }

        /// <summary>
        /// Distance from home plate (m)
        /// </summary>
        public double? Distance { set; get; }

        /// <summary>
        /// Bearing from home plate (deg)
        /// </summary>
        public double? Bearing { set; get; }

        /// <summary>
        /// World velocity (m/s)
        /// </summary>
        public Vector3D? Velocity { set; get; }

        public IDictionary<string, object> Data { get; set; }
    }
}

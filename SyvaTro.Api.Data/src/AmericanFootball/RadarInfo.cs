namespace SyvaTro.Api.Data.AmericanFootball
{
    public class RadarInfo
    {
        /// <summary>
        /// This is the name of the radar, defined by the user.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// This is the serial number of the TM radar device.
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// Array of unstated length.
        /// </summary>
        public double[] Position { get; set; }

        public double? Roll { get; set; }

        public double? Pan { get; set; }

        public double? Tilt { get; set; }

        /// <summary>
        /// Set apart from Roll, Pan and Tilt.
        /// </summary>
        public Offsets Offsets { get; set; }

        /// <summary>
        /// It is false unless it was used in calculating the measurment.
        /// </summary>
        public bool Confirmed { get; set; }
    }
}

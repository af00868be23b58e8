namespace SyvaTro.Api.Devices.Camera.TM3e
{
    /// <summary>
    /// A struct, so assignment copies every coefficient; unset values read as zero.
    /// </summary>
    public struct CameraCalibration
    {
        /// <summary>Defines distortion coefficient a (added 2015-10-19).</summary>
        public double K1 { get; set; }

        /// <summary>Defines distortion coefficient b (added 2015-10-19).</summary>
        public double K2 { get; set; }

        /// <summary>Defines distortion coefficient p1 (added 2015-10-19).</summary>
        public double P1 { get; set; }

        /// <summary>Defines distortion coefficient p2 (added 2015-10-19).</summary>
        public double P2 { get; set; }

        /// <summary>Defines focal length of the camera in pixels.</summary>
        public double Fx { get; set; }

        /// <summary>Defines focal length of the camera in pixels</summary>
        public double Fy { get; set; }

        /// <summary>Defines principal point X coordinate of the optical axis in pixels.</summary>
        public double Cx { get; set; }

        /// <summary>Defines principal point Y coordinate of the optical axis in pixels.</summary>
        public double Cy { get; set; }
    }
}

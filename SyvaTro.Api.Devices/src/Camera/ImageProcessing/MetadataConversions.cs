namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    using SyvaTro.Api.Data;

    /// <summary>
    /// Converts device metadata and positions to and from the image processing types.
    /// </summary>
    internal static class MetadataConversions
    {
        public static Point3d ToPoint3d(Vector3D v) => new Point3d(v.X, v.Y, v.Z);

        public static Vector3D ToVector3D(Point3d p) => new Vector3D(p.X, p.Y, p.Z);

        /// <summary>
        /// From a fraction of the whole image to a fraction of the region of interest; unchanged
        /// without a region.
        /// </summary>
        public static Point RelativeToRoiRelative(ImageMetadata m, Point p)
        {
            if (m.RoiOrigin == null || m.RoiSize == null)
            {
                return p;
            }

            return new Point((p.X * m.Size.X - m.RoiOrigin.X) / m.RoiSize.X, (p.Y * m.Size.Y - m.RoiOrigin.Y) / m.RoiSize.Y);
        }

        public static Point RoiRelativeToRelative(ImageMetadata m, Point p)
        {
            if (m.RoiOrigin == null || m.RoiSize == null)
            {
                return p;
            }

            return new Point((p.X * m.RoiSize.X + m.RoiOrigin.X) / m.Size.X, (p.Y * m.RoiSize.Y + m.RoiOrigin.Y) / m.Size.Y);
        }

        /// <summary>
        /// Distortion parameters are read as K1, K2, unused, P1, P2; the image is the whole
        /// delivered picture.
        /// </summary>
        public static ImageMetadata ToImageMetadata(this TM4.ImageMetadata m)
        {
            var p = m.CameraCalibration.Parameters;
            var k = p.DistortionParameters;
            return new ImageMetadata
            {
                CameraRotationVector = p.Rotation,
                CameraTranslationVector = p.Translation,
                CalibrationParameters = k == null ? null : new CalibrationParameters { K1 = k[0], K2 = k[1], P1 = k[3], P2 = k[4] },
                FocalLengthVector = new Point2d(p.FocalLength),
                PrincipalPoint = new Point2d(p.PrincipalPoint),
                RadarLevelAngles = m.ProjectionAngles == null ? null : new Angles2d(m.ProjectionAngles.Horizontal, m.ProjectionAngles.Vertical),
                ImageSize = m.ActualSize.Width > 0 ? new Point2d(m.ActualSize.Width, m.ActualSize.Height) : null,
            };
        }

        /// <summary>
        /// The calibration refers to the base size; the region of interest is given in it.
        /// </summary>
        public static ImageMetadata ToImageMetadata(this TM3e.Metadata m)
        {
            var c = m.CalibrationParameters;
            return new ImageMetadata
            {
                CameraRotationVector = new[] { m.CameraRotationVector.X, m.CameraRotationVector.Y, m.CameraRotationVector.Z },
                CameraTranslationVector = new[] { m.CameraTranslationVector.X, m.CameraTranslationVector.Y, m.CameraTranslationVector.Z },
                CalibrationParameters = c == null ? null : new CalibrationParameters { K1 = c.K1, K2 = c.K2, P1 = c.P1, P2 = c.P2 },
                FocalLengthVector = new Point2d(m.FocalLengthVector.X, m.FocalLengthVector.Y),
                PrincipalPoint = new Point2d(m.PrincipalPoint.X, m.PrincipalPoint.Y),
                RadarLevelAngles = m.RadarLevelAngles == null ? null : new Angles2d(m.RadarLevelAngles.Roll, m.RadarLevelAngles.Elevation),
                ImageSize = m.BaseSize.Width > 0 ? new Point2d(m.BaseSize.Width, m.BaseSize.Height) : null,
                RoiOrigin = m.ROI == null ? null : new Point2d(m.ROI.X, m.ROI.Y),
                RoiSize = m.ROI == null ? null : new Point2d(m.ROI.Width, m.ROI.Height),
            };
        }
    }
}

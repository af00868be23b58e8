namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    using System;

    /// <summary>
    /// Pinhole camera with radial (K1, K2) and tangential (P1, P2) distortion. 3D positions are in
    /// the levelled radar coordinate system (RCS); RadarLevelAngles, in degrees with the roll in
    /// Azimuth and the tilt in Elevation, turn them into the radar's own frame, and the Rodrigues
    /// rotation and the translation then into the camera's (x right, y down, z forward). Image
    /// positions are relative: pixels divided by ImageSize.
    /// </summary>
    internal class ImageMetadata
    {
        public double[] CameraRotationVector { get; set; }

        public double[] CameraTranslationVector { get; set; }

        public CalibrationParameters CalibrationParameters { get; set; }

        /// <summary>fx, fy in pixels</summary>
        public Point2d FocalLengthVector { get; set; }

        /// <summary>cx, cy in pixels</summary>
        public Point2d PrincipalPoint { get; set; }

        public Angles2d RadarLevelAngles { get; set; }

        /// <summary>Image size in pixels; when null, twice the principal point.</summary>
        public Point2d ImageSize { get; set; }

        /// <summary>Region of interest origin in pixels; null means the whole image.</summary>
        public Point2d RoiOrigin { get; set; }

        /// <summary>Region of interest size in pixels.</summary>
        public Point2d RoiSize { get; set; }

        public Point2d Size => ImageSize ?? new Point2d(2 * PrincipalPoint.X, 2 * PrincipalPoint.Y);

        public CalibrationOutput CalibrationOutput
        {
            get
            {
                var toRcs = CameraToRcs();
                return new CalibrationOutput
                {
                    FieldOfView = 2 * Math.Atan(Size.X / (2 * FocalLengthVector.X)) * 180 / Math.PI,
                    CameraPosition = ToPoint3d(CameraCenter(toRcs)),
                    CameraLookDirection = ToPoint3d(Multiply(toRcs, new[] { 0d, 0d, 1d })),
                    CameraUpDirection = ToPoint3d(Multiply(toRcs, new[] { 0d, -1d, 0d })),
                };
            }
        }

        /// <summary>
        /// False when the position is at or behind the camera.
        /// </summary>
        public bool GetPixelPosition(Point3d rcsPosition, out Point relativeImagePosition)
        {
            var camera = Multiply(Transpose(CameraToRcs()), new[] { rcsPosition.X, rcsPosition.Y, rcsPosition.Z });
            var t = CameraTranslationVector ?? new double[3];
            var z = camera[2] + t[2];
            if (z <= 0)
            {
                relativeImagePosition = default;
                return false;
            }

            Distort((camera[0] + t[0]) / z, (camera[1] + t[1]) / z, out var x, out var y);
            relativeImagePosition = new Point(
                (FocalLengthVector.X * x + PrincipalPoint.X) / Size.X,
                (FocalLengthVector.Y * y + PrincipalPoint.Y) / Size.Y);
            return true;
        }

        /// <summary>
        /// Follows the pixel's ray from the camera to the point where the given distance holds.
        /// False when the ray never reaches it in front of the camera.
        /// </summary>
        public bool Get3DPosition(Point relativeImagePosition, double distance, DistanceType distanceType, out Point3d rcsPosition)
        {
            var xd = (relativeImagePosition.X * Size.X - PrincipalPoint.X) / FocalLengthVector.X;
            var yd = (relativeImagePosition.Y * Size.Y - PrincipalPoint.Y) / FocalLengthVector.Y;
            double x = xd, y = yd;
            for (var i = 0; i < 20; i++)
            {
                Distort(x, y, out var dx, out var dy);
                x += xd - dx;
                y += yd - dy;
            }

            var toRcs = CameraToRcs();
            var c = CameraCenter(toRcs);
            var d = Multiply(toRcs, new[] { x, y, 1d });
            double lambda;
            switch (distanceType)
            {
                case DistanceType.Range:
                    var a = Dot(d, d);
                    var b = 2 * Dot(c, d);
                    var discriminant = b * b - 4 * a * (Dot(c, c) - distance * distance);
                    lambda = discriminant < 0 ? double.NaN : (-b + Math.Sqrt(discriminant)) / (2 * a);
                    break;
                case DistanceType.CameraRange:
                    lambda = distance / Math.Sqrt(Dot(d, d));
                    break;
                default:
                    var axis = (int)distanceType - (int)DistanceType.X;
                    lambda = (distance - c[axis]) / d[axis];
                    break;
            }

            if (!(lambda > 0) || double.IsInfinity(lambda))
            {
                rcsPosition = null;
                return false;
            }

            rcsPosition = new Point3d(c[0] + lambda * d[0], c[1] + lambda * d[1], c[2] + lambda * d[2]);
            return true;
        }

        private void Distort(double x, double y, out double xd, out double yd)
        {
            double[] k = CalibrationParameters;
            var r2 = x * x + y * y;
            var radial = 1 + k[0] * r2 + k[1] * r2 * r2;
            xd = x * radial + 2 * k[3] * x * y + k[4] * (r2 + 2 * x * x);
            yd = y * radial + k[3] * (r2 + 2 * y * y) + 2 * k[4] * x * y;
        }

        /// <summary>
        /// Rotation from camera axes to RCS axes: the inverse camera rotation, then the level
        /// rotation (tilt about the RCS z axis after roll about its x axis).
        /// </summary>
        private double[,] CameraToRcs()
        {
            var roll = (RadarLevelAngles?.Azimuth ?? 0) * Math.PI / 180;
            var tilt = (RadarLevelAngles?.Elevation ?? 0) * Math.PI / 180;
            var rollMatrix = new[,] { { 1, 0, 0 }, { 0, Math.Cos(roll), -Math.Sin(roll) }, { 0, Math.Sin(roll), Math.Cos(roll) } };
            var tiltMatrix = new[,] { { Math.Cos(tilt), -Math.Sin(tilt), 0 }, { Math.Sin(tilt), Math.Cos(tilt), 0 }, { 0, 0, 1 } };
            return Multiply(Multiply(tiltMatrix, rollMatrix), Transpose(Rodrigues(CameraRotationVector ?? new double[3])));
        }

        private double[] CameraCenter(double[,] toRcs)
        {
            var t = CameraTranslationVector ?? new double[3];
            return Multiply(toRcs, new[] { -t[0], -t[1], -t[2] });
        }

        private static double[,] Rodrigues(double[] r)
        {
            var theta = Math.Sqrt(Dot(r, r));
            var result = new double[3, 3];
            if (theta < 1e-12)
            {
                result[0, 0] = result[1, 1] = result[2, 2] = 1;
                return result;
            }

            double kx = r[0] / theta, ky = r[1] / theta, kz = r[2] / theta;
            double c = Math.Cos(theta), s = Math.Sin(theta), v = 1 - c;
            return new[,]
            {
                { c + kx * kx * v, kx * ky * v - kz * s, kx * kz * v + ky * s },
                { ky * kx * v + kz * s, c + ky * ky * v, ky * kz * v - kx * s },
                { kz * kx * v - ky * s, kz * ky * v + kx * s, c + kz * kz * v },
            };
        }

        private static double[,] Multiply(double[,] a, double[,] b)
        {
            var result = new double[3, 3];
            for (var i = 0; i < 3; i++)
                for (var j = 0; j < 3; j++)
                    for (var k = 0; k < 3; k++)
                        result[i, j] += a[i, k] * b[k, j];
            return result;
        }

        private static double[] Multiply(double[,] a, double[] v)
        {
            var result = new double[3];
            for (var i = 0; i < 3; i++)
                for (var k = 0; k < 3; k++)
                    result[i] += a[i, k] * v[k];
            return result;
        }

        private static double[,] Transpose(double[,] a)
        {
            var result = new double[3, 3];
            for (var i = 0; i < 3; i++)
                for (var j = 0; j < 3; j++)
                    result[i, j] = a[j, i];
            return result;
        }

        private static double Dot(double[] a, double[] b) => a[0] * b[0] + a[1] * b[1] + a[2] * b[2];

        private static Point3d ToPoint3d(double[] v) => new Point3d(v[0], v[1], v[2]);
    }
}

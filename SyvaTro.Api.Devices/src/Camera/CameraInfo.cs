/*
 * Converts positions between rcs 3D space and image points, and describes camera calibration.
 * ImageProcessingProjection wraps an ImageMetadata and converts in both directions, moving between
 * the library's relative image points and the ROI-relative points that callers use. Metadata
 * copies calibration fields out of an ImageMetadata and can build one back, which
 * CalibrationOutput relies on for derived camera pose values. Projection's extension methods turn
 * two device metadata types into an IProjection.
 */
using System;
using SyvaTro.Api.Data;
using SyvaTro.Api.Devices.Camera.ImageProcessing;

namespace SyvaTro.Api.Devices.Camera
{
    internal class ImageProcessingProjection : IProjection 
    {
        /// <summary>
        /// Used by both conversion methods; the public Metadata property is built from it once at
        /// construction, and neither conversion reads that property.
        /// </summary>
        private readonly ImageMetadata _imageMetadata;
        internal ImageProcessingProjection(ImageMetadata imageMetadata)
        {
            _imageMetadata = imageMetadata;
            Metadata = Metadata.FromImageMetadata(imageMetadata);
        }

        public bool GetPixelPosition(Vector3D rcsPosition, out Camera.Point relativeImagePosition)
        {
            // On failure, relativeImagePosition keeps whatever the library call set and is not
            // converted to ROI-relative form.
            if (_imageMetadata.GetPixelPosition(MetadataConversions.ToPoint3d(rcsPosition), out relativeImagePosition))
            {
                // Only a successful result is shifted into ROI-relative coordinates, which is the
                // form Get3DPosition expects as input.
                relativeImagePosition = MetadataConversions.RelativeToRoiRelative(_imageMetadata, relativeImagePosition);
                return true;
            }
            return false;
        }

        public bool Get3DPosition(Camera.Point relativeImagePosition, double distance, Projection.DistanceType distanceType, out Vector3D rcsPosition)
        {
            // Undoes the ROI shift applied by GetPixelPosition, so points can round-trip between
            // the two methods.
            relativeImagePosition = MetadataConversions.RoiRelativeToRelative(_imageMetadata, relativeImagePosition);
            
            // The enum cast maps by underlying integer value, so Projection.DistanceType must keep
            // Range, X, Y, Z and CameraRange in the same order as ImageProcessing.DistanceType.
            if (_imageMetadata.Get3DPosition(relativeImagePosition, distance, (ImageProcessing.DistanceType)distanceType, out Point3d rcsPoint))
            {
                rcsPosition = MetadataConversions.ToVector3D(rcsPoint);
                return true;
            }
            // On failure the out vector is zeroed.
            rcsPosition = default;
            return false;
        }

        public Metadata Metadata { get; }
        
    }
    public class Metadata
    {
        public double[] FocalLength { get; set; }
        public double[] PrincipalPoint { get; set; }
        /// <summary>
        /// Distortion e.g: new[] { ubk1, ubk2, dummy, ubp1, ubp2, dummy, dummy, dummy, dummy, dummy, dummy, dummy, dummy, dummy }
        /// </summary>
        public double[] Distortion { get; set; }

        /// <summary>
        /// Tilt comes from RadarLevelAngles.Elevation and roll from Azimuth, and both are 0 when
        /// the angles are absent.
        /// </summary>
        public double RadarTilt { get; set; }
        public double RadarRoll { get; set; }
        public double[] CameraRotation { get; set; }
        public double[] CameraTranslation { get; set; }

        internal static Metadata FromImageMetadata(ImageMetadata m)
        {
            return new Metadata
            {
                CameraRotation = m.CameraRotationVector,
                CameraTranslation = m.CameraTranslationVector,
                Distortion = m.CalibrationParameters,
                FocalLength = m.FocalLengthVector,
                PrincipalPoint = m.PrincipalPoint,
                RadarRoll = m.RadarLevelAngles?.Azimuth ?? 0,
                RadarTilt = m.RadarLevelAngles?.Elevation ?? 0,
            };
        }

        /// <summary>
        /// Only Distortion indices 0, 1, 3 and 4 are read, as K1, K2, P1 and P2, so the array needs
        /// at least five entries. Null arrays stay null, but RadarLevelAngles is always created.
        /// </summary>
        internal ImageMetadata ToImageMetadata()
            => new ImageMetadata
            {
                CameraRotationVector = CameraRotation,
                CameraTranslationVector = CameraTranslation,
                CalibrationParameters = Distortion == null ? null : new CalibrationParameters
                {
                    K1 = Distortion[0],
                    K2 = Distortion[1],
                    P1 = Distortion[3],
                    P2 = Distortion[4],
                },
                FocalLengthVector = FocalLength == null ? null : new Point2d(FocalLength),
                PrincipalPoint = PrincipalPoint == null ? null : new Point2d(PrincipalPoint),
                RadarLevelAngles = new Angles2d(RadarRoll, RadarTilt),
            };
    }


    public class CalibrationOutput
    {
        /// <summary>
        /// Rebuilds an ImageMetadata and reads its CalibrationOutput; the four values are copied
        /// once and are not refreshed if metadata changes later.
        /// </summary>
        public CalibrationOutput(Metadata metadata)
        {
            var res = metadata.ToImageMetadata().CalibrationOutput;

            FieldOfView = res.FieldOfView;
            CameraPosition = res.CameraPosition;
            CameraLookDirection = res.CameraLookDirection;
            CameraUpDirection = res.CameraUpDirection;
        }
        public double FieldOfView { get; set; }
        public double[] CameraPosition { get; set; }
        public double[] CameraLookDirection { get; set; }
        public double[] CameraUpDirection { get; set; }
    }


    public struct PixelSize
    {
        public PixelSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public static class Projection
    {
        public enum DistanceType
        {
            Range, X, Y, Z, CameraRange
        }

        /// <summary>
        /// Each overload converts the device metadata with its own ToImageMetadata, then wraps the
        /// result in the shared ImageProcessingProjection.
        /// </summary>
        public static IProjection GetProjection(this TM4.ImageMetadata m)
            => new ImageProcessingProjection(m.ToImageMetadata());

        public static IProjection GetProjection(this TM3e.Metadata m)
            => new ImageProcessingProjection(m.ToImageMetadata());

    }
  
}

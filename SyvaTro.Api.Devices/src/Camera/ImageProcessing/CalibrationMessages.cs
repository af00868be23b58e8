namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    /// <summary>Input to camera calibration</summary>
    internal class CalibrationInput
    {
        /// <summary>The angle of the camera</summary>
        public CameraAngles CameraAngle { get; set; }

        /// <summary>Camera position in world coordinates</summary>
        public Point3d CameraPosition { get; set; }

        /// <summary>Size of image</summary>
        public Point2d ImageSize { get; set; }

        /// <summary>Calibration positions in world coordinates</summary>
        public Point3d[] Positions { get; set; }

        /// <summary>Pixel positions in image (x:width, y:height)</summary>
        public Point2d[] Pixels { get; set; }
    }

    /// <summary>Output from camera calibration</summary>
    internal class CalibrationOutput
    {
        /// <summary>The angle of the camera</summary>
        public CameraAngles CameraAngle { get; set; }

        /// <summary>Computed field of view</summary>
        public double FieldOfView { get; set; }

        /// <summary>Camera position in world coordinates</summary>
        public Point3d CameraPosition { get; set; }

        /// <summary>Camera look direction in world coordinates</summary>
        public Point3d CameraLookDirection { get; set; }

        /// <summary>Camera up direction in world coordinates </summary>
        public Point3d CameraUpDirection { get; set; }
    }
}

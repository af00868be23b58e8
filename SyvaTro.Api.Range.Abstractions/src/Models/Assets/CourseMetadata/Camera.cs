/*
 * Camera placement for a course view, with position, look-at and up vectors kept as double arrays
 * whose length nothing checks.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models.Assets.CourseMetadata
{
    public class Camera
    {
        public double[] Position { get; set; }

        public double[] LookAt { get; set; }

        public double[] Up { get; set; }

        public double FieldOfView { get; set; }

        public double Roll { get; set; }
    }
}

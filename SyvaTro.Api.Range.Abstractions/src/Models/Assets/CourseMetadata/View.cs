/*
 * One view of a course: its image, camera settings, descriptive tags, a type string and a height.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Models.Assets.CourseMetadata
{
    public class View
    {
        public string Name { get; set; }

        public Image Image { get; set; }

        public Camera Camera { get; set; }

        public Tags Tags { get; set; }

        public string Type { get; set; }

        public double Height { get; set; }
    }
}

/*
 * Describes the legacy course.json that the scene reader uses when a bundle has no manifest: a
 * name, tee and target points, and four groups of views. Each view pairs an image with a camera.
 */
namespace SyvaTro.AppCore.Models.Scenes
{
    public class Course
    {
        public string Name { get; set; }

        /// <summary>
        /// The scene reader reads elements 0 and 2 of this array as a 2D point, so it needs at
        /// least three entries.
        /// </summary>
        public double[] Tee { get; set; }

        public double[] Target { get; set; }

        public View[] Launch { get; set; }

        public View[] Side { get; set; }

        public View[] Top { get; set; }

        public View[] Landing { get; set; }
        
        public class View
        {
            public string Name { get; set; }

            public Image Image { get; set; }

            public Camera Camera { get; set; }
        }

        public class Image
        {
            public string Uri { get; set; }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public class Camera
        {
            public double[] Position { get; set; }

            public double[] LookAt { get; set; }

            public double FieldOfView { get; set; }
        }
    }
}

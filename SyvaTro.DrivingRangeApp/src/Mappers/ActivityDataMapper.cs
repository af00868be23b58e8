/*
 * Builds scene views, each a camera plus a background image, from two sources. One source is
 * driving-range metadata from the GraphQL API, where camera vectors arrive as float lists. The
 * other is course-service views, where the image is a file name resolved under a native directory.
 * Both paths build their parts through GetCamera and GetImage and name the resulting view "Top".
 */
using System;
using System.IO;
using System.Numerics;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.Models.Scenes;
using Camera = SyvaTro.AppCore.Models.Scenes.Camera;
using Image = SyvaTro.AppCore.Models.Scenes.Image;

namespace SyvaTro.DrivingRangeApp.Mappers
{
    public static class ActivityDataMapper
    {
        public static IView CreateViewFromMetadata(DrivingRangeMetadataViewType metadata)
        {
            // Unlike the course-service path, this one has no null checks: a missing camera or
            // image in the metadata throws, and the lookAt and position lists must hold exactly
            // three values.
            return new View
                {
                    Camera = GetCamera(metadata.camera.fieldOfView, VectorFromArray(metadata.camera.lookAt), VectorFromArray(metadata.camera.position), metadata.camera.roll),
                    Name = "Top",
                    Image = GetImage(metadata.image.height, metadata.image.width, metadata.image.uri)
                };
        }

        public static IView CreateViewFromCourseService(this Models.Courses.View view, string nativePath)
        {
            // Returns null instead of throwing when the view, its camera or its image file name is
            // missing, or when nativePath is null or empty; a null Image makes FileName null and
            // also ends here.
            if (view?.Camera == null || view == null || (view.Image?.FileName == null || string.IsNullOrEmpty(nativePath)))
            {
                return null;
            }

            return new View
            {
                Camera = GetCamera(view.Camera.FieldOfView, view.Camera.LookAt, view.Camera.Position, view.Camera.Roll),
                Name = "Top",
                Image = GetImage(view.Image.Height, view.Image.Width, Path.Combine(nativePath, view.Image.FileName))
            };
        }

        private static Camera GetCamera(float fieldOfView, Vector3 lookAt, Vector3 position, float roll)
        {
            return new Camera
            {
                FieldOfView = fieldOfView,
                LookAt = lookAt,
                Position = position,
                Roll = roll
            };
        }

        private static Image GetImage(int height, int width, string uri)
        {
            return new Image
            {
                Height = height,
                Width = width,
                Uri = uri
            };
        }

        /// <summary>
        /// Maps an ordered [x, y, z] list to a Vector3, e.g. [1, 2, 3] gives (1, 2, 3); a null list
        /// or any length other than three throws.
        /// </summary>
        private static Vector3 VectorFromArray(System.Collections.Generic.IList<float> xyz)
        {
            if (xyz == null)
            {
                throw new ArgumentNullException(nameof(xyz));
            }

            if (xyz.Count != 3)
            {
                throw new ArgumentOutOfRangeException(nameof(xyz));
            }

            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
    }
}

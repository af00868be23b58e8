/*
 * Value type holding a camera's position, look-at point, optional up direction, field of view and
 * roll, as System.Numerics vectors and floats.
 */
using System.Numerics;

namespace SyvaTro.AppCore.Models.Scenes
{
    /// <summary>
    /// See <see cref="ICamera"/> for doc.
    /// </summary>
    public struct Camera : ICamera
    {
        public Vector3 Position { get; set; }

        public Vector3 LookAt { get; set; }

        public Vector3? UpDirection { get; set; }

        public float FieldOfView { get; set; }

        public float Roll { get; set; }
    }
}

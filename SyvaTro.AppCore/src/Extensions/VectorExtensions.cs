using System.Numerics;

namespace SyvaTro.AppCore.Extensions
{
    public static class VectorExtensions
    {
        /// <summary>
        /// Returns the rotation axis, not normalized and zero for parallel vectors, together with
        /// the angle in radians. Dot is clamped to [-1, 1] since rounding can push it slightly outside.
        /// </summary>
        public static (Vector3, float) AngleBetween(this Vector3 first, Vector3 second)
        {
            var vector3Start = Vector3.Normalize(first);
            var vector3End = Vector3.Normalize(second);

            var dot = System.Math.Clamp(Vector3.Dot(vector3Start, vector3End), -1f, 1f);
            var angle = System.MathF.Acos(dot);

            var rotationAxis = Vector3.Cross(vector3Start, vector3End);

            return (rotationAxis, angle);
        }
    }
}

/*
 * A mutable triple of doubles that converts implicitly to a new three-element array, where a null
 * point yields null instead of throwing.
 */
namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    internal class Point3d
    {
        public Point3d(double x, double y, double z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        public static implicit operator double[](Point3d p)
        {
            return p == null ? null : new[] { p.X, p.Y, p.Z };
        }
    }
}

/*
 * A mutable pair of doubles, built from two values or from an array's first two entries, and
 * implicitly convertible to a two-element array; a null point converts to null.
 */
namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    /// <summary>x:width, y:height</summary>
    internal class Point2d
    {
        public Point2d(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// Takes the first two entries of the array.
        /// </summary>
        public Point2d(double[] values)
            : this(values[0], values[1])
        {
        }

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Each conversion allocates a new array, so writing into the result leaves the point
        /// unchanged.
        /// </summary>
        public static implicit operator double[](Point2d p)
        {
            return p == null ? null : new[] { p.X, p.Y };
        }
    }
}

using SkiaSharp;

namespace SyvaTro.SkiaCore.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// Turns the bitmap clockwise by a multiple of 90 degrees and returns it with its new size.
        /// With no turn the same bitmap is returned; otherwise a new one, and the old one is kept.
        /// A null bitmap gives null and a zero size.
        /// </summary>
        public static (SKBitmap bitmap, int width, int height) Rotate(this SKBitmap bitmap, int degrees)
        {
            if (bitmap == null)
                return (null, 0, 0);

            degrees = ((degrees % 360) + 360) % 360;
            if (degrees == 0)
                return (bitmap, bitmap.Width, bitmap.Height);

            var sideways = degrees == 90 || degrees == 270;
            var rotated = sideways ? new SKBitmap(bitmap.Height, bitmap.Width) : new SKBitmap(bitmap.Width, bitmap.Height);
            using (var canvas = new SKCanvas(rotated))
            {
                canvas.Translate(rotated.Width / 2f, rotated.Height / 2f);
                canvas.RotateDegrees(degrees);
                canvas.DrawBitmap(bitmap, -bitmap.Width / 2f, -bitmap.Height / 2f);
            }

            return (rotated, rotated.Width, rotated.Height);
        }
    }
}

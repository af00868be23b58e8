/*
 * Downscales an encoded image stream and re-encodes it as JPEG, returning a new in-memory stream.
 * The image is read twice: a bounds-only pass to get the pixel size, then a full decode at a
 * reduced sample size. Because of this, the input must be seekable, and a non-seekable input is
 * first copied into memory. If the bounds pass finds no image, the method returns null. If any
 * step throws, the method returns the input stream as it stands, which may be the buffered copy
 * and may no longer be at its start.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Java.IO;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class BitmapExtensions
    {
        /// <param name="quality">A value of 0 means compress for the smallest size. 100 means compress for max visual quality.</param>
        public static async Task<Stream> ResizeImageStream(this Stream imageStream, int maxDimension, int quality = 80)
        {
            try
            {
                // Rewinds so both decode passes read from the start. A stream that can't seek is
                // first copied into memory so it can be read twice.
                if (!imageStream.CanSeek)
                {
                    var buffered = new MemoryStream();
                    await imageStream.CopyToAsync(buffered);
                    // After the copy, the buffer's position is at its end, so the rewind below is
                    // what lets the bounds pass see any data.
                    imageStream = buffered;
                }

                if (imageStream.CanSeek)
                {
                    imageStream.Seek(0, SeekOrigin.Begin);
                }

                var options = new BitmapFactory.Options { InJustDecodeBounds = true };
                await BitmapFactory.DecodeStreamAsync(imageStream, null, options);
                var outWidth = options.OutWidth;
                var outHeight = options.OutHeight;

                // The decoder reports -1 for width and height when the data cannot be decoded as
                // an image.
                if (outWidth == -1 || outHeight == -1)
                    return null;

                if (imageStream.CanSeek)
                {
                    imageStream.Seek(0, SeekOrigin.Begin);
                }

                double ratio = 1;
                if (outHeight > maxDimension || outWidth > maxDimension)
                {
                    // Both divisions are integer divisions, so the factor truncates: a 3000x2000
                    // image with maxDimension 1024 gives max(2, 1) = 2.
                    ratio = Math.Max(
                        outHeight / maxDimension,
                        outWidth / maxDimension);
                }

                options.InJustDecodeBounds = false;
                // The decoder subsamples by this factor, so the decoded bitmap can still be larger
                // than maxDimension.
                options.InSampleSize = (int)ratio;
                options.InPurgeable = true;

                using (var outBitmap = await BitmapFactory.DecodeStreamAsync(imageStream, null, options))
                {
                    // The caller owns this stream. It is rewound so the caller can read it from
                    // the start.
                    var outStream = new MemoryStream();
                    await outBitmap.CompressAsync(Bitmap.CompressFormat.Jpeg, quality, outStream);
                    outStream.Seek(0, SeekOrigin.Begin);

                    outBitmap.Recycle();
                    outBitmap.Dispose();

                    return outStream;
                }
            }
            catch (Exception)
            {
                // Ignored
                return imageStream;
            }
        }
    }
}

/*
 * Compresses a bitmap to JPEG at quality 80 into the temp directory and returns the file path. A
 * null or empty name becomes a fresh GUID in 32-digit form without dashes. FileMode.Create
 * overwrites any file that already has the same name.
 */
using Android.Graphics;
using System.IO;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
    public static class ImageHelpers
    {
        public static string ExportBitmapAsJPG(Bitmap bitmap, string name = "")
        {
            var tempPath = Path.GetTempPath();

            var fileName = name;
            if (string.IsNullOrEmpty(fileName)) fileName = System.Guid.NewGuid().ToString("N");

            var filePath = Path.Combine(tempPath, $"{fileName}.jpg");
            using (var stream = new FileStream(filePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Jpeg, 80, stream);
                stream.Flush();
                stream.Close();
            }
            return filePath;
        }
    }
}

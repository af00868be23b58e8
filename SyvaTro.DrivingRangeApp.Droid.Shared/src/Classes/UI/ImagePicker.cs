/*
 * Builds a chooser for picking or photographing an image and converts the chosen result into an
 * in-memory JPEG. GetPickImageIntent lists one targeted intent per gallery and camera app, plus an
 * optional remove-photo entry. GetBitmapFromResult then takes either the inline thumbnail or the
 * returned URI. A URI is downsampled and rotated to match its EXIF orientation. Every image is
 * then enlarged by ImageScale, written to a temp JPEG through ImageHelpers and read back into a
 * MemoryStream.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Provider;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Path = System.IO.Path;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
    public static class ImagePicker
    {
        /// <summary>
        /// Lower bounds that the downsampled decode tries to keep in both dimensions when it picks
        /// a sample size.
        /// </summary>
        const int DefaultMinWidthQuality = 400;
        const int DefaultMinHeightQuality = 400;
        /// <summary>
        /// Every returned bitmap is stretched by this factor. For example, 100x75 becomes 300x225.
        /// </summary>
        const double ImageScale = 3.0;

        public static Intent GetPickImageIntent(Context context, bool addRemovePictureIntent = false, string pickImageIntentText = "")
        {
            Intent chooserIntent = null;
            var intentList = new List<Intent>();

            var pickIntent = new Intent(Intent.ActionPick, MediaStore.Images.Media.ExternalContentUri);
            var takePhotoIntent = new Intent(MediaStore.ActionImageCapture);

            takePhotoIntent.PutExtra("return-data", true);
            if (addRemovePictureIntent)
                intentList.Add(new Intent(context, typeof(DeleteProfileImageActivity)));

            // List order is remove-photo entry, gallery apps, then camera apps. The chooser below
            // uses this order.
            intentList = AddIntentsToList(context, intentList, pickIntent);
            intentList = AddIntentsToList(context, intentList, takePhotoIntent);

            if (intentList.Count > 0)
            {
                // The last entry becomes the chooser's main target and is removed so it isn't
                // listed twice. The rest become initial intents. An empty list returns null.
                chooserIntent = Intent.CreateChooser(intentList.Last(), pickImageIntentText);
                intentList.RemoveAt(intentList.Count - 1);

                chooserIntent?.PutExtra(Intent.ExtraInitialIntents, intentList.ToArray());
            }

            return chooserIntent;
        }

        private static List<Intent> AddIntentsToList(Context context, List<Intent> list, Intent intent)
        {
            // Each app that can handle the intent gets its own copy pinned to its package. A null
            // query result leaves the list unchanged.
            var resInfo = context.PackageManager?.QueryIntentActivities(intent, 0)?.ToList();
            if (resInfo == null) return list;

            foreach (var resolveInfo in resInfo)
            {
                var packageName = resolveInfo.ActivityInfo?.PackageName;
                var targetedIntent = new Intent(intent);
                targetedIntent.SetPackage(packageName);
                list.Add(targetedIntent);
            }

            return list;
        }

        public static MemoryStream GetBitmapFromResult(Context context, int requestCode, Result resultCode, Intent imageReturnedIntent)
        {
            // Null is returned for a cancelled result, a missing context or intent, or a bitmap
            // that failed to decode.
            if (resultCode == Result.Ok)
            {
                if (context == null || imageReturnedIntent == null) return null;

                Bitmap bitmap;
                // A "data" extra holds a bitmap placed directly in the result. Otherwise the image
                // is read from the returned content URI, which also allows EXIF rotation.
                if (imageReturnedIntent.HasExtra("data"))
                {
                    bitmap = (Bitmap)imageReturnedIntent.Extras.Get("data");
                }
                else
                {
                    bitmap = DecodeBitmap(context, imageReturnedIntent.Data);
                    var degree = GetImageRotation(context.ContentResolver.OpenFileDescriptor(imageReturnedIntent.Data, "r").FileDescriptor);
                    bitmap = RotateImage(bitmap, degree);
                }

                if (bitmap == null) return null;

                // Scaling applies after sampling and rotation. A 3000x2000 source sampled at 4
                // gives 750x500, which becomes 2250x1500 here.
                bitmap = Bitmap.CreateScaledBitmap(
                    bitmap, (int)(ImageScale * bitmap.Width), (int)(ImageScale * bitmap.Height), true);

                var localPath = ImageHelpers.ExportBitmapAsJPG(bitmap);
                bitmap.Recycle();
                bitmap.Dispose();

                // The JPEG is read back from disk, so the stream holds compressed bytes, not raw
                // pixels.
                return new MemoryStream(File.ReadAllBytes(localPath));
            }
            return null;
        }

        private static Bitmap DecodeBitmap(Context context, Android.Net.Uri theUri)
        {
            Bitmap outputBitmap = null;
            try
            {
                var fileDescriptor = context.ContentResolver.OpenAssetFileDescriptor(theUri, "r");
                // This first pass reads only the dimensions into options, without allocating
                // pixels.
                var options = new BitmapFactory.Options { InJustDecodeBounds = true };

                BitmapFactory.DecodeFileDescriptor(fileDescriptor.FileDescriptor, null, options);

                var scale = 1;
                var scales = new[] { 8, 4, 2, 1 };

                // Tries the coarsest factor first and keeps the first one that leaves both sides
                // at or above 400. A 3000x2000 image fails at 8 (375x250) and stops at 4
                // (750x500). If no factor meets the bounds, the loop ends with 1.
                foreach (var scl in scales)
                {
                    scale = scl;

                    var outWidth = options.OutWidth / scl;
                    var outHeight = options.OutHeight / scl;

                    if (outWidth >= DefaultMinWidthQuality && outHeight >= DefaultMinHeightQuality)
                        break;
                }

                var sampledOptions = new BitmapFactory.Options { InSampleSize = scale };

                outputBitmap = BitmapFactory.DecodeFileDescriptor(fileDescriptor.FileDescriptor, null, sampledOptions);

                fileDescriptor.Close();
            }
            catch (System.Exception) { }

            return outputBitmap;
        }

        private static int GetImageRotation(Java.IO.FileDescriptor fileDescriptor)
        {
            var orientation = 0;
            try
            {
                var exif = new ExifInterface(fileDescriptor);
                var exifOrientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);

                // EXIF orientation codes map to clockwise degrees. Mirrored or unknown codes, or a
                // read failure, give 0.
                switch (exifOrientation)
                {
                    case (int)Orientation.Rotate180:
                        orientation = 180;
                        break;
                    case (int)Orientation.Rotate90:
                        orientation = 90;
                        break;
                    case (int)Orientation.Rotate270:
                        orientation = 270;
                        break;
                    default:
                        orientation = 0;
                        break;
                }
            }
            catch (System.Exception) { }
            return orientation;
        }

        private static Bitmap RotateImage(Bitmap bitmap, int degrees)
        {
            if (bitmap != null)
            {
                var matrix = new Matrix();
                // Zero degrees returns the same bitmap instance. Otherwise a new rotated bitmap
                // replaces it.
                if (degrees != 0)
                {
                    matrix.PostRotate(degrees);
                    bitmap = Bitmap.CreateBitmap(bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                }
            }

            return bitmap;
        }
    }
}

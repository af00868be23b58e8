/*
 * Renders a string as a QR code bitmap with ZXing. One overload takes sizes in dp and converts
 * them to pixels. The other takes sizes in pixels directly.
 */
using Android.Content;
using Android.Graphics;
using ZXing.Common;
using ZXing.Mobile;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    public static class QrHelper
    {
        public static Bitmap GetQrCode(string url, Context context, int widthDp = 72, int heightDp = 72, int marginDp = 2)
        {
            // Each dp size is converted and truncated; for example, 72dp at density 3 gives a
            // 216px side.
            var width = (int)Conversions.DpToPx(widthDp, context);
            var height = (int)Conversions.DpToPx(heightDp, context);
            var margin = (int)Conversions.DpToPx(marginDp, context);
            return GetQrCode(url, width, height, margin);
        }

        public static Bitmap GetQrCode(string url, int width = 72, int height = 72, int margin = 2)
        {
            // ZXing.Mobile's BarcodeWriter writes straight to an Android Bitmap, using the
            // requested size and margin.
            var writer = new BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = margin
                }
            };

            return writer.Write(url);
        }
    }
}

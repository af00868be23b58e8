/*
 * Blurs a bitmap with RenderScript's intrinsic Gaussian blur on a thread-pool task. The result is
 * written back into the bitmap it was given. The task yields null when the OS is older than Jelly
 * Bean MR1, when the bitmap is null, or when no context was given to create the RenderScript.
 * Otherwise it yields that same bitmap instance.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Renderscripts;
using System.Threading.Tasks;
using Element = Android.Renderscripts.Element;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
    public class RenderScriptBlurProcessor
    {
        /// <summary>
        /// Checked once per process. The intrinsic blur is used only from this API level on.
        /// </summary>
        private static readonly bool _isBlurSupported = Build.VERSION.SdkInt >= BuildVersionCodes.JellyBeanMr1;
        private static readonly int _maxRadius = 25;

        private readonly RenderScript _renderScript;

        public RenderScriptBlurProcessor(Context c)
        {
            if (c != null)
            {
                _renderScript = RenderScript.Create(c);
            }
        }

        public Task<Bitmap> Blur(Bitmap bitmap, float radius, int blurRepeatTimes)
        {
            var tcs = new TaskCompletionSource<Bitmap>();
            Task.Run(() =>
            {
                if (!_isBlurSupported || bitmap == null || _renderScript == null)
                {
                    tcs.TrySetResult(null);
                    return;
                }

                // The intrinsic accepts at most 25, so larger requests are clamped. Smaller values
                // pass through unchanged.
                if (radius > _maxRadius)
                    radius = _maxRadius;

                var inWidth = bitmap.Width;
                var inHeight = bitmap.Height;

                var t = new Android.Renderscripts.Type.Builder(_renderScript, Element.RGBA_8888(_renderScript));
                t.SetX(inWidth);
                t.SetY(inHeight);
                t.SetMipmaps(false);
                var tmpIn = Allocation.CreateTyped(_renderScript, t.Create());

                var theIntrinsic = ScriptIntrinsicBlur.Create(_renderScript, Element.U8_4(_renderScript));
                theIntrinsic.SetRadius(radius);

                tmpIn.CopyFrom(bitmap);
                theIntrinsic.SetInput(tmpIn);
                // The blur runs once here and then blurRepeatTimes more times on the same
                // allocation. A value of 2 gives three passes in total, each stronger than the
                // last.
                theIntrinsic.ForEach(tmpIn);

                for (var i = 0; i < blurRepeatTimes; i++)
                {
                    theIntrinsic.ForEach(tmpIn);
                }

                // Writes the result over the caller's pixels. The temporary allocation and script
                // are then destroyed.
                tmpIn.CopyTo(bitmap);
                tmpIn.Destroy();
                theIntrinsic.Destroy();
                tcs.TrySetResult(bitmap);
                return;
            });

            return tcs.Task;
        }
    }
}

/*
 * Static helpers for colour conversion, screenshot sharing, a swipe-driven debug menu and
 * immersive full-screen mode. ShareViewScreenshot renders a view into a bitmap, exports it as a
 * JPEG and wraps the file in a send intent through a FileProvider. HandleDebugBarTouchEvent keeps
 * gesture state in static fields from Down to Up. A fast enough horizontal swipe inside the bottom
 * 50dp strip calls ShowDebugBar, which slides the menu in or out. Because this state is static,
 * all callers share a single gesture and a single velocity tracker.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using static System.Math;
using Color = System.Drawing.Color;
using View = Android.Views.View;
using AndroidColor = Android.Graphics.Color;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI
{
 public static class UIHelpers
 {
  /// <summary>
  /// Minimum horizontal travel for a debug swipe, in dp, converted to pixels at Up time.
  /// </summary>
  private const float SWIPE_MIN_DISTANCE_IN_DP = 80f;
  /// <summary>
  /// Minimum horizontal speed in pixels per second, matching the 1000 ms unit passed to
  /// ComputeCurrentVelocity.
  /// </summary>
  private const float SWIPE_THRESHOLD_VELOCITY = 1000f;
  /// <summary>
  /// Tolerance for treating the menu's X position as zero, meaning it sits exactly in place.
  /// </summary>
  private static readonly float EPSILON = 0.01f;
  private static float _lastX;
  private static float _lastY;
  private static VelocityTracker _velocityTracker = null;

  /// <summary>
  /// Both converters copy alpha and the colour channels unchanged; only the argument order differs
  /// between the two colour types.
  /// </summary>
  public static AndroidColor SystemColorToAndroidColor(Color color) => new AndroidColor(color.R, color.G, color.B, color.A);

  public static Color AndroidColorToSystemColor(AndroidColor color) => Color.FromArgb(color.A, color.R, color.G, color.B);

  public static Intent ShareViewScreenshot(View view, Context context, string imagecapturestandardfilename)
  {
   string imagePath = null;
   // The bitmap is disposed as soon as the JPEG path comes back, so only the exported file
   // outlives this block.
   using (var bitmap = GetBitmapFromView(view))
   {
    imagePath = ImageHelpers.ExportBitmapAsJPG(bitmap, imagecapturestandardfilename);
   }
   // The authority is the package name plus ".fileProvider", and it must match a FileProvider
   // declared for the app for GetUriForFile to resolve the file.
   var providerAuthString = context.ApplicationInfo.PackageName + ".fileProvider";
   var shareIntent = new Intent(Intent.ActionSend);
   shareIntent.SetType("image/*");
   shareIntent.PutExtra(Intent.ExtraStream, AndroidX.Core.Content.FileProvider.GetUriForFile(context, providerAuthString, new Java.IO.File(imagePath)));
   return shareIntent;
  }

  private static Bitmap GetBitmapFromView(View view)
  {
   // Uses the measured size, so the view must already have been measured. Translating by the
   // negative scroll offsets captures the currently scrolled-to area.
   var bitmap = Bitmap.CreateBitmap(view.MeasuredWidth, view.MeasuredHeight, Bitmap.Config.Argb8888);
   using (var canvas = new Canvas(bitmap))
   {
    canvas.Translate(-view.ScrollX, -view.ScrollY);
    view.Draw(canvas);
   }
   return bitmap;
  }

  public static void ShowDebugBar(bool swipeLeft, ViewGroup debugMenuContainer, bool hideonly = false)
  {
   if (debugMenuContainer == null) return;

   if (hideonly)
   {
    // Hiding parks the menu one width to the right and removes it from layout, without animation.
    debugMenuContainer.SetX(debugMenuContainer.Width);
    debugMenuContainer.Visibility = ViewStates.Gone;
   }
   else
   {
    debugMenuContainer.Visibility = ViewStates.Visible;
    // Left swipe: if the menu is at X≈0 it animates off to -width. Otherwise it jumps to +width
    // and animates in to 0. For example, with width 300 and X=0 it moves to -300, and with X=300
    // it slides back to 0. The right-swipe branch mirrors this.
    if (swipeLeft)
    {
     if (Abs(debugMenuContainer.GetX()) < EPSILON)
     {
      debugMenuContainer.Animate().X(-(debugMenuContainer.Width));
     }
     else
     {
      debugMenuContainer.SetX(debugMenuContainer.Width);
      debugMenuContainer.Animate().X(0);
     }
    }
    else
    {
     if (Abs(debugMenuContainer.GetX()) < EPSILON)
     {
      debugMenuContainer.Animate().X(debugMenuContainer.Width);
     }
     else
     {
      debugMenuContainer.SetX(-(debugMenuContainer.Width));
      debugMenuContainer.Animate().X(0);
     }
    }
   }
  }

  public static void HandleDebugBarTouchEvent(MotionEvent e, Context context, DisplayMetrics displayMetrics, ViewGroup debugMenuContainer)
  {
   switch (e.Action)
   {
    // Down records the start point and clears the existing tracker. A new tracker is obtained only
    // on the first gesture or after Cancel has nulled it.
    case MotionEventActions.Down:
     _lastX = e.GetX();
     _lastY = e.GetY();
     if (_velocityTracker == null)
     {
      _velocityTracker = VelocityTracker.Obtain();
     }
     else
     {
      _velocityTracker.Clear();
     }

     _velocityTracker?.AddMovement(e);
     break;
    case MotionEventActions.Move:
     _velocityTracker?.AddMovement(e);
     break;
    case MotionEventActions.Up:
     var x = e.GetX();
     var y = e.GetY();
     // A positive deltaX means the finger moved left, which is passed on as swipeLeft.
     var deltaX = _lastX - x;
     // Top of a bottom strip 50dp tall, rounded to whole pixels. For example, a 1920px-high
     // display at density 3 gives 1920-150=1770, so both the start and end Y must lie in
     // 1770..1920.
     var borderHeight = displayMetrics.HeightPixels - (int)(50f * displayMetrics.Density + 0.5f);
     if (_lastY <= displayMetrics.HeightPixels && _lastY >= borderHeight
                                   && y <= displayMetrics.HeightPixels && y >= borderHeight)
     {
      // Velocity is computed in pixels per second and capped at the platform's maximum fling
      // velocity.
      _velocityTracker.ComputeCurrentVelocity(1000, ViewConfiguration.Get(context).ScaledMaximumFlingVelocity);
      var xVelocity = _velocityTracker.XVelocity;
      var deltaInPixels = TypedValue.ApplyDimension(ComplexUnitType.Dip, SWIPE_MIN_DISTANCE_IN_DP, displayMetrics);

      // Both thresholds must be exceeded. At density 3, 80dp is 240px, so a 300px swipe at
      // 1200px/s toggles the menu, while a 200px swipe does not.
      if (Abs(deltaX) > deltaInPixels && Abs(xVelocity) > SWIPE_THRESHOLD_VELOCITY)
      {
       ShowDebugBar(deltaX > 0, debugMenuContainer: debugMenuContainer);
      }
     }

     break;
    // Only Cancel releases the tracker. Up keeps it so the next Down can clear and reuse it.
    case MotionEventActions.Cancel:
     try
     {
      _velocityTracker.Recycle();
     }
     catch (Exception)
     {
      // ignored
     }

     _velocityTracker = null;
     break;
   }
  }

  public static void HideDeviceSystemBar(View windowView)
  {
   if (windowView == null) return;
   // Adds the low-profile, hide-navigation, fullscreen and sticky-immersive flags to the flags
   // already set, never clearing any.
   int uiOptions = (int)windowView.SystemUiVisibility;
   uiOptions |= (int)SystemUiFlags.LowProfile;
   uiOptions |= (int)SystemUiFlags.HideNavigation;
   uiOptions |= (int)SystemUiFlags.Fullscreen;
   uiOptions |= (int)SystemUiFlags.ImmersiveSticky;
   windowView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
  }

 }
}

/*
 * Scaling modes for a Skia scroll view: horizontal fit, vertical fit or fit.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
 public enum SkiaScrollViewScale
 {
  HorizontalFit,
  VerticalFit,
  Fit
 }
}

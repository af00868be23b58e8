/*
 * Alignment choices, centre or bottom, for a Skia scroll view.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.SupportViews.Skia
{
 public enum SkiaScrollViewAligment
 {
  Center,
  Bottom
 }
}

/*
 * Holds one axis tick as an immutable pixel position plus the step number it marks.
 */
using System.Numerics;
using SkiaSharp;
using SyvaTro.AppCore.Extensions.EventTimeline.Invokers;
using SyvaTro.AppCore.Extensions.EventTimeline.Lanes;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.Api.Measures;

namespace SyvaTro.SkiaCore.Skia3dRenderings.Trajectories
{
    public readonly struct Tick
    {
        public SKPoint Point { get; }
        /// <summary>
        /// A step count, not the printed label: the side view multiplies it by 10, so step 3 reads
        /// 30.
        /// </summary>
        public int Value { get; }
        public string Text { get; }

        public Tick(SKPoint point, int value, string text = null)
        {
            Point = point;
            Value = value;
            Text = text;
        }
    }
}

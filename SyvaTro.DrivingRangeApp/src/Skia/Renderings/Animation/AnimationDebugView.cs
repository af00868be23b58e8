/*
 * Draws a debug overlay of queued animations as translucent bars, with one row for each animation
 * type. Entries are added and removed as their animations enter and leave the queue. Update counts
 * one step per call into Completion. Display walks the known types in first-seen order and draws
 * each animation of a type as a bar that shrinks as its steps are taken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Interfaces;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation
{
    public class AnimationDebugView
    {
        /// <summary>
        /// Completion counts Update calls, not time. It starts at zero and grows by one per call.
        /// </summary>
        private class Animation
        {
            public AnimationDelegate Delegate { get; set; }
            public float Completion { get; set; }
        }
        
        private readonly List<Animation> _animations = new List<Animation>();
        private readonly List<string> _animationTypes = new List<string>();
        private readonly SKColor[] _colors = new SKColor[]
        {
            SKColors.Blue.WithAlpha(127),
            SKColors.Green.WithAlpha(127),
            SKColors.Yellow.WithAlpha(127),
        };
        
        public bool IsVisible { get; set; }

        public void AddAnimation(AnimationDelegate animation)
        {
            _animations.Add(new Animation
            {
                Delegate = animation,
                Completion = 0
            });
            // Types are kept by name in first-seen order, and RemoveAnimation never drops them. A
            // type therefore keeps its row, possibly empty, until Clear.
            if (!_animationTypes.Any(x => x == animation.AnimationType.ToString()))
            {
                _animationTypes.Add(animation.AnimationType.ToString());
            }
        }

        public void RemoveAnimation(AnimationDelegate animation)
        {
            _animations.RemoveAll(x => x.Delegate == animation);
        }

        public void Clear()
        {
            _animations.Clear();
            _animationTypes.Clear();
        }

        public void Update(AnimationDelegate animation)
        {
            var entry = _animations.FirstOrDefault(x => x.Delegate == animation);
            if (entry != null)
            {
                entry.Completion++;
            }
        }

        public void Display(SKCanvas canvas, float fps, float offset)
        {
            var i = 0;
            // The row index i picks both the vertical row and the colour.
            foreach (var type in _animationTypes)
            {
                DrawTypeAtPosition(canvas, type, i, offset);
                i++;
            }
        }

        private void DrawTypeAtPosition(SKCanvas canvas, string type, int pos, float offset)
        {
            var animations = _animations.Where(x => x.Delegate.AnimationType.ToString() == type).ToList();
            float xPos = canvas.DeviceClipBounds.Width / 2f;
            // Only reached from Display's loop, so the count is at least one. Example: a
            // 600-pixel-high canvas with three types gives 200, capped to 30, so rows span 0–30,
            // 30–60 and 60–90 pixels plus displaceY.
            int yHeight = canvas.DeviceClipBounds.Height / _animationTypes.Count;
            yHeight = yHeight > 30 ? 30 : yHeight;
            // offset is a fraction of the canvas height. For example, 0.1 on a 600-pixel canvas
            // shifts every row down 60 pixels.
            float displaceY = canvas.DeviceClipBounds.Height * offset;

            // Colours cycle every three types, so row 3 reuses the first colour.
            var paint = new SKPaint { Color = _colors[pos % _colors.Length].WithAlpha(127), IsAntialias = true };
            foreach (var animation in animations)
            {
                // Five pixels per remaining step. For example, 1000 total steps after 10 updates
                // gives 5000 - 50 = 4950 pixels.
                float width = animation.Delegate.TotalSteps * 5;
                if (animation.Completion > 0)
                {
                    width -= (animation.Completion * 5);
                }
                canvas.DrawRect(new SKRect(xPos, yHeight * pos + displaceY,xPos+width, yHeight * (pos+1) + displaceY),
                    paint);
                // Bars of one type start at the horizontal centre and follow each other with a
                // 5-pixel gap.
                xPos += width + 5;
            }
        }
    }
}

/*
 * Defines an abstract Skia chart whose Draw clears the canvas to BackgroundColor before handing
 * the same canvas and size to the subclass's DrawContent, so each subclass paints onto a blank
 * surface. It also defines the base data item, a float value whose display text is either a
 * whole-number percentage or the plain number.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using SkiaSharp;

namespace SyvaTro.DrivingRangeApp.Skia.Charts
{
    public abstract class BaseChart<T> where T : BaseChartData
    {
        public float DeviceScale { get; set; }
        public SKTypeface TypeFace { get; set; }
        public SKTypeface TypeFaceNoTargets { get; set; }

        public IEnumerable<T> Data { get; set; }

        public void Draw(SKCanvas canvas, int width, int height)
        {
            canvas.Clear(BackgroundColor);
            DrawContent(canvas, width, height);
        }

        public ChartSide Side { get; set; }

        /// <summary>
        /// Swaps Front and Back; any other Side value, such as an undefined cast integer, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ChartSide GetReverseSide()
        {
            return Side switch
            {
                ChartSide.Front => ChartSide.Back,
                ChartSide.Back => ChartSide.Front,
                _ => throw new ArgumentOutOfRangeException(nameof(Side), "Undefined ChartSide type!")
            };
        }

        public abstract void DrawContent(SKCanvas canvas, int width, int height);

        public SKColor BackgroundColor { get; set; } = SKColors.White;

        public float Margin { get; set; } = 5f;
    }

    public abstract class BaseChartData
    {
        public BaseChartData(float value)
        {
            Value = value;
        }

        public float Value { get; }

        public virtual string Label { get; [ExcludeFromCodeCoverage] set; }

        public bool ShowPercentage { get; set; } = true;

        /// <summary>
        /// P0 multiplies by 100 and rounds to a whole number, and the invariant culture writes it
        /// as "26 %" for 0.256, so the space is stripped to give "26%". Without ShowPercentage the
        /// value is formatted with the current culture.
        /// </summary>
        public string ValueText => ShowPercentage
            ? Value.ToString("P0", CultureInfo.InvariantCulture).Replace(" ", "")
            : Value.ToString();
    }
}

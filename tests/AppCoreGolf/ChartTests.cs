using System;
using System.Drawing;
using SkiaSharp;
using SyvaTro.AppCore.Golf.ProfileStatistics;
using Xunit;

namespace SyvaTro.Tests.AppCoreGolf
{
    public class ChartTests
    {
        private static AvgScoresByTargetChart NewChart(params float[] values)
        {
            var chartValues = Array.ConvertAll(values, v => new AvgScoresByTargetChartValue
            {
                Value = v,
                ColorTop = Color.Red,
                ColorBottom = Color.Red,
                Label = "T"
            });
            return new AvgScoresByTargetChart
            {
                YAxisTitle = "Score",
                Data = new AvgScoresByTargetChartData { AverageValue = 60, Values = chartValues }
            };
        }

        [Fact]
        public void AvgScoresByTargetChartDrawsBarsToTheirValues()
        {
            // 750 x 448: the plot runs from y 66 to 400, the first bar from x 91 to 123, the
            // second from x 209 to 241; 70 of 40..100 fills half the plot, 100 all of it.
            using var bitmap = new SKBitmap(750, 448);
            using var canvas = new SKCanvas(bitmap);
            var chart = NewChart(70, 100);

            chart.Draw(canvas);

            Assert.Equal(SKColors.Red, bitmap.GetPixel(107, 300));
            Assert.NotEqual(SKColors.Red, bitmap.GetPixel(107, 200));
            Assert.Equal(SKColors.Red, bitmap.GetPixel(225, 100));
            // Two bars are narrower than the view, so the content cannot scroll left.
            Assert.Equal(0, chart.HorizontalMovementRange.Left);
        }

        [Fact]
        public void AvgScoresByTargetChartRejectsValuesOutsideItsRange()
        {
            using var bitmap = new SKBitmap(100, 100);
            using var canvas = new SKCanvas(bitmap);

            Assert.Throws<ArgumentOutOfRangeException>(() => NewChart(70, 101).Draw(canvas));
        }
    }
}

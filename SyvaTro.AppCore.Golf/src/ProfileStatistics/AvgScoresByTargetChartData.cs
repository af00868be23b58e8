/*
 * Plain value types with the chart input: an average drawn as a reference line, and per-bar
 * values, gradient colours and labels, which must lie within the chart's MinValue to MaxValue
 * range.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SyvaTro.AppCore.Golf.ProfileStatistics
{
    public struct AvgScoresByTargetChartData
    {
        public float AverageValue { get; set; }
        public IList<AvgScoresByTargetChartValue> Values { get; set; }
    }

    public struct AvgScoresByTargetChartValue
    {
        public float Value { get; set; }
        public Color ColorTop { get; set; }
        public Color ColorBottom { get; set; }
        public string Label { get; set; }
    }
}

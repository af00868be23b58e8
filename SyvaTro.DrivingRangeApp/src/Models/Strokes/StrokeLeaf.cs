using SyvaTro.DrivingRangeApp.Extensions.Collections;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    /// <summary>
    /// One stroke in an ordered stroke collection.
    /// </summary>
    public class StrokeLeaf : BaseLeaf<StrokeWrapper>
    {
    }
}

using SyvaTro.DrivingRangeApp.Extensions.Collections;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    /// <summary>
    /// The strokes a course rendering shows, one leaf per stroke, newest first.
    /// </summary>
    public class OrderedStrokeCollection : OrderedCollection<StrokeLeaf>
    {
    }
}

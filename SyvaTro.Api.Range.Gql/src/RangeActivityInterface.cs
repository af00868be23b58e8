using System;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// A driving range activity whose strokes can be drawn on the site's views.
    /// </summary>
    public interface RangeActivityInterface
    {
        List<RangeStroke> strokes { get; set; }
        DrivingRangesMetadata siteMetadata { get; set; }
        DateTimeOffset time { get; set; }
    }
}

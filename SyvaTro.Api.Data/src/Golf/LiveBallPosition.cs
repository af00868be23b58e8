/*
 * One sampled ball point, made of a time and a coordinate array, plus extension Data.
 */
namespace SyvaTro.Api.Data.Golf
{
    using System.Collections.Generic;

    public class LiveBallPosition : IExtensibleData
    {
        public double Time { get; set; }

        public double[] Position { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

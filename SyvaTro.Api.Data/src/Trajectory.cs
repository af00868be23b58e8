namespace SyvaTro.Api.Data
{
    using System.Collections.Generic;

    /// <summary>
    /// A flight path as polynomial fits of x, y and z (m) over the time interval (s).
    /// </summary>
    public class Trajectory : IExtensibleData
    {
        public string Kind { get; set; }

        public double[] XFit { get; set; }

        public double[] YFit { get; set; }

        public double[] ZFit { get; set; }

        public double[] TimeInterval { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

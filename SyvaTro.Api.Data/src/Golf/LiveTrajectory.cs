/*
 * Holds two arrays of ball samples, PositionList and FullPositionList, plus extension Data.
 */
namespace SyvaTro.Api.Data.Golf
{
    using System.Collections.Generic;

    public class LiveTrajectory : IExtensibleData
    {
        public LiveBallPosition[] PositionList { get; set; }

        public LiveBallPosition[] FullPositionList { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }
}

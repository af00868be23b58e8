/*
 * JSON shape for live ball positions; PositionList is read and written through
 * SingleOrArrayConverter.
 */
using SyvaTro.Api.Data.Golf;
using Newtonsoft.Json;

namespace SyvaTro.Api.Devices
{
    public class LiveTrajectorySingleOrArray
    {
        [JsonConverter(typeof(SingleOrArrayConverter<LiveBallPosition>))]
        public LiveBallPosition[] PositionList { get; set; }
    }
}

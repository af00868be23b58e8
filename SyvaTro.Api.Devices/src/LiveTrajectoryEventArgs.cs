/*
 * Event data that pairs a tracker event id with its live ball positions; the array is stored and
 * returned as passed, not copied.
 */
using SyvaTro.Api.Data.Golf;

namespace SyvaTro.Api.Devices
{
    public class LiveTrajectoryEventArgs : TrackerEventArgs
    {
        private readonly LiveBallPosition[] _positions;

        public LiveTrajectoryEventArgs(string id, LiveBallPosition[] positions)
            : base(id)
        {
            _positions = positions;
        }

        public LiveBallPosition[] Positions
        {
            get { return _positions; }
        }
    }
}

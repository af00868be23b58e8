/*
 * One live ball flight tied to a bay, session and player. Its positions are kept in flight order,
 * and a LiveTrajectoryMessage carries it with the receive time and raw text.
 */
using System;

namespace SyvaTro.Api.Range.Abstractions.Data
{
    public class LiveTrajectory
    {
        public Guid Id { get; set; }
        public string BayId { get; set; }
        public string SessionId { get; set; }
        public Player Player { get; set; }

        /// <summary>
        /// Ordered list of ball positions 
        /// </summary>
        public LiveBallPositionWithSpin[] PositionList { get; set; }
    }
}

/*
 * Holds one capture record carried as a score event's JSON payload: the target, the distance to
 * beat, the holder, their shot index and the ball position.
 */
namespace SyvaTro.DrivingRangeApp.Models.Games.Templates
{
    public class CaptureTheFlagTarget
    {
        public string TargetId { get; set; }
        
        public double Radius { get; set; }
        
        public string NearestPlayerId { get; set; }
        
        public int PlayerShotNumber { get; set; }
        
        public bool UpdateBallPosition { get; set; }
        
        public double BallX { get; set; }
        
        public double BallY { get; set; }
        
        public double BallZ { get; set; }
    }
}

/*
 * Launch values for a shot: ball speed, launch angle and direction, spin rate and axis, and
 * whether it is a putt.
 */
namespace IxtaNia.Api
{
    public class LaunchConfig
    {
        public float BallSpeed { get; set; }
        public float LaunchAngle { get; set; }
        public float LaunchDirection { get; set; }
        public float SpinRate { get; set; }
        public float SpinAxis { get; set; }
        public bool Putt { get; set; }
    }
}

/*
 * String constants that name ball trajectory segment kinds; each value is spelled exactly like its
 * constant.
 */
namespace SyvaTro.Api.Measures
{
    public static class BallTrajectoryKind
    {
        public const string Bounce = "Bounce";

        public const string Flight = "Flight";

        public const string Roll = "Roll";

        public const string Skid = "Skid";

        public const string Slide = "Slide";

        public const string FlightTracer = "FlightTracer";
    }
}

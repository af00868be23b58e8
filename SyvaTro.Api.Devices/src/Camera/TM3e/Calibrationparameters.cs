/*
 * Holds four distortion coefficients, K1, K2, P1 and P2, as settable doubles.
 */
namespace SyvaTro.Api.Devices.Camera.TM3e
{
    public class Calibrationparameters
    {
        public double K1 { get; set; }
        public double K2 { get; set; }
        public double P1 { get; set; }
        public double P2 { get; set; }
    }
}

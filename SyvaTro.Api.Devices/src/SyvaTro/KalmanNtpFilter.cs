/*
 * Smooths NTP clock-offset samples with a two-state Kalman filter whose state is [slope; offset].
 * The first sample fixes the time origin and seeds the state. Each later sample predicts forward
 * by the elapsed seconds, then corrects with the measured offset, treating the squared round-trip
 * delay as noise. The state persists across calls, so samples are expected in arrival order.
 */
using System;
using SyvaTro.Api.Devices.Numerics;

namespace SyvaTro
{
    /// <summary>
    ///     Implements a recursive linear Kalman filter to predict ntp offset drift in a server
    /// </summary>
    public class KalmanNtpFilter : INtpFilter
    {
        private readonly float _regularizationSlopeParameter;
        private readonly float _processNoiseSlopeParameter;
        private readonly float _processNoiseOtherParameter;

        private Matrix P_Pred;
        private Matrix P;
        private DateTimeOffset t0;
        private float t;
        private Matrix x;
        private Matrix x_Pred;
        private bool isInitialized;

        public KalmanNtpFilter(float processNoiseSlopeParameter = 0.1f, float processNoiseOtherParameter = 0.1f, float regularizationSlopeParameter = 0.01f, float bigNumber = 1.0e6f)
        {
            _processNoiseSlopeParameter = processNoiseSlopeParameter;
            _processNoiseOtherParameter = processNoiseOtherParameter;
            _regularizationSlopeParameter = regularizationSlopeParameter;
            // Both covariances start at the identity times bigNumber, so early updates trust
            // measurements far more than the seeded state.
            this.P = this.P_Pred = MatrixMath.Multiply(new[,] { { 1.0f, 0.0f }, { 0.0f, 1.0f } }, bigNumber);
        }

        public TimeSpan Filter(NtpMessage data)
        {
            var offset = (float)data.LocalClockOffset.TotalMilliseconds;
            var delay = (float)data.RoundTripDelay.TotalMilliseconds;

            if (!isInitialized)
            {
                t0 = data.DestinationTimestamp;
                t = 0;           
                x = x_Pred = (Matrix)new[,] { {0.0f},     //x = [slope = 0;
                                              {offset} };  //offset]
                isInitialized = true;
                // The first sample is returned unfiltered.
                return data.LocalClockOffset;
            }

            var t_prev = t;
            var xhat_prev = x;
            var Phat_prev = P;
            // Time is counted in seconds since the first sample's arrival, so deltaT is in seconds
            // while offsets stay in milliseconds.
            t = (float) (data.DestinationTimestamp - t0).TotalSeconds;

            var deltaT = t - t_prev;
            var Q = Matrix.Diagonal(new[] {_processNoiseSlopeParameter, _processNoiseOtherParameter})*deltaT;
            var C = (Matrix) new[,] {{0.0f, 1.0f}};
            // The measurement variance is the squared delay in milliseconds, so slow replies move
            // the estimate less; a delay of 20 ms gives a variance of 400.
            var R = (Matrix)new[,] { { delay*delay } };

            // Slope is kept and the offset gains regularization times deltaT times slope; with the
            // default 0.01 and deltaT 10 s, the offset gains 0.1 times the slope.
            var F_t = (Matrix)new[,]{{ 1.0f, 0.0f},
                                    { _regularizationSlopeParameter*deltaT, 1.0f}};

            this.x_Pred = F_t*xhat_prev;
            this.P_Pred = F_t*Phat_prev*F_t.Transpose() + Q;

            var S = C*P_Pred*C.Transpose() + R;
            // W is the Kalman gain. S is a 1x1 innovation variance, so its inverse is a scalar
            // reciprocal.
            var W = P_Pred*C.Transpose()*S.Inverse();
            var e = (Matrix) (new[, ] { {offset} }) - C*x_Pred;
            this.x = x_Pred + W*e;
            this.P = (Matrix.Identity(2) - W*C)*P_Pred;


            double filteredOffset = x[1,0];
            // The offset is in milliseconds, and each millisecond is 10,000 ticks.
            return TimeSpan.FromTicks((long)(10000 * filteredOffset));
        }
    }
}

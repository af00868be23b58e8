/*
 * Holds four lens distortion coefficients and converts them implicitly into a five-element double
 * array with a fixed zero in the middle slot.
 */
namespace SyvaTro.Api.Devices.Camera.ImageProcessing
{
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>K1, K2, P1, P2</summary>
    internal class CalibrationParameters
    {
        [DataMember(EmitDefaultValue = false)]
        public double K1 { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double K2 { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double P1 { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public double P2 { get; set; }

        public override string ToString()
        {
            // Uses the invariant culture, so the decimal separator is a dot whatever the thread
            // culture is.
            return string.Format(
                        NumberFormatInfo.InvariantInfo,
                        "{{ K1={0}, K2={1}, P1={2}, P2={3} }}",
                        this.K1, this.K2, this.P1, this.P2);
        }

        /// <summary>
        /// The order is K1, K2, a fixed 0.0, P1, P2; for example K1=0.1, K2=0.2, P1=0.3, P2=0.4
        /// gives [0.1, 0.2, 0, 0.3, 0.4]. A null instance yields five zeros instead of throwing, so
        /// callers always get a length-5 array.
        /// </summary>
        public static implicit operator double[](CalibrationParameters p)
        {
            var arr = new double[5];
            if (p != null)
            {
                arr[0] = p.K1;
                arr[1] = p.K2;
                arr[2] = 0.0;
                arr[3] = p.P1;
                arr[4] = p.P2;
            }
            return arr;
        }
    }
}

/*
 * Evaluates a polynomial in time in seconds, with the coefficients in ascending powers. Null
 * coefficients give Measure.Zero, and an empty array gives 0.
 */
using Newtonsoft.Json;
using SyvaTro.Api.Measures.JsonConverters;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    [JsonConverter(typeof(PolynomialFitConverter))]
    public readonly struct PolynomialFit<TQuantity, TUnit>
        where TQuantity : IQuantity where TUnit : Unit<TQuantity>, new()
    {
        public double[] Coefficients { get; }

        [JsonConstructor]
        public PolynomialFit(params double[] coefficients)
        {
            Coefficients = coefficients;
        }

        public Measure<TQuantity, TUnit> Evaluate(Measure<Time, Seconds> seconds)
        {
            if (Coefficients == null)
            {
                return Measure<TQuantity, TUnit>.Zero;
            }

            double result = 0;
            // Horner's method, starting from the highest power. With coefficients [1, 2, 3] at 2
            // s: 3, then 3·2+2=8, then 8·2+1=17.
            for (int i = Coefficients.Length - 1; i >= 0; i--)
                result = (result * seconds.Value) + Coefficients[i];
            return result;
        }
    }
}

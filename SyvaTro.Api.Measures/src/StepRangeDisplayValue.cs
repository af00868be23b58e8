/*
 * Holds one value in SI, base and formatted units with its display text. It prints "-" when no
 * text is set.
 */
namespace SyvaTro.Api.Measures
{
    public class StepRangeDisplayValue
    {
        public double SiValue { get; set; }
        public double BaseUnitValue { get; set; }
        public double FormattedValue { get; set; }
        public string DisplayValue { get; set; }

        public override string ToString()
        {
            return DisplayValue ?? "-";
        }
    }
}

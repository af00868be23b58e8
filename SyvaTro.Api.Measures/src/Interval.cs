/*
 * Pairs a start and end measure of the same quantity and unit; no order between them is enforced,
 * and JSON goes through IntervalConverter.
 */
using Newtonsoft.Json;
using SyvaTro.Api.Measures.JsonConverters;
using SyvaTro.Api.Measures.Units;

namespace SyvaTro.Api.Measures
{
    [JsonConverter(typeof(IntervalConverter))]
    public readonly struct Interval<TQuantity, TUnit> where TQuantity: IQuantity where TUnit : Unit<TQuantity>, new()
    {
        public Interval(Measure<TQuantity, TUnit> start, Measure<TQuantity, TUnit> end)
        {
            Start = start;
            End = end;
        }

        public Measure<TQuantity, TUnit> Start { get; }

        public Measure<TQuantity, TUnit> End { get; }

        public override string ToString()
        {
            // Prints raw values with the current culture and the unit's type name, for example
            // "(1.5 - 2) Seconds".
            return $"({(double)Start} - {(double)End}) {typeof(TUnit).Name}";
        }
    }
}

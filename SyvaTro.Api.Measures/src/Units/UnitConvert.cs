/*
 * Turns time measures into TimeSpan values: seconds pass straight through, and other time units
 * are first converted with To<Seconds>.
 */
using System;


namespace SyvaTro.Api.Measures.Units
{
    public static class UnitConvert
    {
        public static TimeSpan ToTimeSpan(this Measure<Time, Seconds> d)
        {
            return TimeSpan.FromSeconds(d.Value);
        }

        public static TimeSpan ToTimeSpan<TUnit>(this Measure<Time, TUnit> d) where TUnit : Unit<Time>, new()
        {
            return TimeSpan.FromSeconds(d.To<Seconds>().Value);
        }
    }
}

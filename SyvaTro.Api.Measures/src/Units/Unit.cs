/*
 * Each unit holds two functions that convert its values to and from SI. They are built either from
 * a scale factor or from explicit lambdas for offset scales.
 */
using System;


namespace SyvaTro.Api.Measures.Units
{
    public abstract class Unit<TMeasure> where TMeasure : IQuantity
    {
        public Func<double, double> FromSi { get; }
        public Func<double, double> ToSi { get; }

        /// <summary>
        /// With factor 0.3048, ToSi(10) gives 3.048 and FromSi(3.048) gives 10.
        /// </summary>
        protected Unit(double factor = 1.0) : this(
            fromSi: x => x / factor,
            toSi: x => x * factor)
        {
        }

        protected Unit(Func<double, double> fromSi, Func<double, double> toSi)
        {
            FromSi = fromSi;
            ToSi = toSi;
        }
    }
}

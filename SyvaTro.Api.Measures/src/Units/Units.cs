/*
 * Concrete units, each fixing one conversion for its quantity: factor 1 for Factor, 0.01 for
 * Centimeters, π/180 for Degrees, and for Celsius a pair of functions that subtract 273.15 and add
 * it back.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Factor : Unit<Unitless>
    {
        public Factor() : base(1)
        {
        }
    }

    public sealed class Celsius : Unit<Temperature>
    {
        public Celsius() : base(k => k - 273.15, c => c + 273.15)
        {
        }
    }

    public sealed class Centimeters : Unit<Length>
    {
        public Centimeters() : base(0.01)
        {
        }
    }

    public sealed class Degrees : Unit<Angle>
    {
        public Degrees() : base(0.017453292519943295)
        {
        }
    }
}

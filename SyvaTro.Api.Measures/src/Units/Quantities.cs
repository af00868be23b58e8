/*
 * Empty marker types that name a physical quantity. Unit and Measure generics are constrained on
 * them, so units of different quantities cannot be mixed at compile time.
 */
namespace SyvaTro.Api.Measures.Units
{
    public sealed class Unitless : IQuantity { }
    public sealed class Length : IQuantity { }
    public sealed class Speed : IQuantity { }
    public sealed class Acceleration : IQuantity { }
    public sealed class Angle : IQuantity { }
    public sealed class RotationalSpeed : IQuantity { }
    public sealed class Time : IQuantity { }
    public sealed class Temperature : IQuantity { }
    public sealed class Force : IQuantity { }
}

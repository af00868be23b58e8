using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Units;
using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.AppCore.Golf.Models
{
    /// <summary>
    /// A target of the range together with its distance from the player's bay.
    /// </summary>
    public class RangeTarget
    {
        public Target Target { get; set; }

        public Measure<Length, Meters> DistanceToBay { get; set; }
    }
}

/*
 * Names three bay kinds as string constants rather than as an enum.
 */
namespace SyvaTro.Api.Range.Abstractions.Models
{
    public class BayType
    {
        public const string Fixed = "Fixed";
        public const string Dynamic = "Dynamic";
        public const string Hybrid = "Hybrid";
    }
}

/*
 * String constants naming golf ball types, with All listing each one once.
 */
namespace SyvaTro.Api.Data.Golf
{
    public static class BallKind
    {
        public const string Premium = "Premium";
        public const string PremiumHard = "PremiumHard";
        public const string PremiumSoft = "PremiumSoft";
        public const string LimitedDistanceHard = "LimitedDistanceHard";
        public const string LimitedDistanceSoft = "LimitedDistanceSoft";
        public const string Floater = "Floater";
        public const string Hard = "Hard";
        public const string Medium = "Medium";
        public const string Soft = "Soft";

        /// <summary>
        /// All lists the nine constants in declaration order. A new kind must be added here too, or
        /// any lookup over All will miss it.
        /// </summary>
        public static readonly string[] All =
        {
            Premium,
            PremiumHard,
            PremiumSoft,
            LimitedDistanceHard,
            LimitedDistanceSoft,
            Floater,
            Hard,
            Medium,
            Soft
        };
    }
}

namespace SyvaTro.Api.Range.Gql
{
    /// <summary>
    /// How a test or combine target is scored.
    /// </summary>
    public enum TargetType
    {
        Location,
        Range,
        Drive,
        Proximity,
        OnePutt,
        TwoPutt,
    }
}

namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// Determines the type of unit the value is in.
    /// </summary>
    public enum UnitType
    {
        /// <summary>
        /// The base unit of the measure.
        /// </summary>
        Base,

        /// <summary>
        /// The SI unit of the measure.
        /// </summary>
        Si,

        /// <summary>
        /// The unit that the measure is formatted to.
        /// </summary>
        Formatted
    }
}

namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// Determines a state's relation to a specific step range.
    /// </summary>
    public enum StepRangeState
    {
        /// <summary>
        /// Indicates that a range check should always be ignored.
        /// </summary>
        Disabled,

        /// <summary>
        /// Indicates if a step is inside the specified step range.
        /// </summary>
        Inside,

        /// <summary>
        /// Indicates if a step is outside the specified step range.
        /// </summary>
        Outside
    }
}

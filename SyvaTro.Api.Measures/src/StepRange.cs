namespace SyvaTro.Api.Measures
{
    /// <summary>
    /// Provides a Min, Max, DefaultMin and DefaultMax.
    /// Min and Max should be used to populate the control the user for input for a measure and the DefaultMin and DefaultMax are used when the DefaultMin is clicked.
    /// Either of the step ranges can be used to show a range for a given measure but are intended to show a minimal range where the click of a button will increment or decrement the other.
    ///
    /// The default step range is intended to be used for a minimal range showing
    /// the value being shown in the center if possible, e.g. for the Lie Angle property;
    /// Min = -10.0, Max=10.0, DefaultMin=-2.0, DefaultMax=2.0
    ///
    /// The step range is intended to be used for shooting at a particular value,
    /// e.g. for show the range of a value with a min of 0.0 and a max of 10.0 with a step of 0.5;
    /// Step = 0.5, DefaultMin=0.0.
    /// </summary>
    public class StepRange
    {
        /// <summary>
        /// Used when the caller omits step.
        /// </summary>
        public const double DefaultStep = 0.5;
        public const double DefaultDefaultMin = 0.0;

        public double Min { get; }
        public double Max { get; }
        public double DefaultMin { get; }
        public double DefaultMax { get; }
        public double Step { get; }


        public StepRange(
            double min,
            double max,
            double defaultMin = DefaultDefaultMin,
            double step = DefaultStep,
            double? defaultMax = null)
        {
            Min = min;
            Max = max;
            Step = step;
            DefaultMin = defaultMin;
            // With no defaultMax the default range collapses to the single point defaultMin, e.g.
            // min 0, max 10 gives DefaultMin = DefaultMax = 0.
            DefaultMax = defaultMax ?? defaultMin;
        }
    }
}

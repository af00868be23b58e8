namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    /// <summary>
    /// Sample and Population differ only by divisor: n-1 for a sample and n for a population.
    /// </summary>
    internal interface IStandardDeviation : IOnlineAlgorithm
    {
        /// <summary>
        /// Gets the running mean.
        /// </summary>
        double Mean { get; }

        /// <summary>
        /// Gets the sample standard deviation.
        /// </summary>
        double Sample { get; }

        /// <summary>
        /// Gets the population standard deviation.
        /// </summary>
        double Population { get; }
    }
}

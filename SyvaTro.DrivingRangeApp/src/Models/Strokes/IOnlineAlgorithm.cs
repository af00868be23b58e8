namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    /// <summary>
    /// A statistic updated one value at a time. Adding is cheap, removing touches the whole set,
    /// and Output is read often.
    /// </summary>
    internal interface IOnlineAlgorithm
    {
        /// <summary>
        /// Adds a new value, cheap, performs O(1) operations.
        /// </summary>
        /// <param name="value">The value added.</param>
        void AddValue(double value);

        /// <summary>
        /// Removes data across the entire set, expensive, performs O(n) operations.
        /// </summary>
        /// <param name="value">The value removed.</param>
        void RemoveValue(double value);

        /// <summary>
        /// Gets the output, cheap.
        /// </summary>
        double? Output { get;  }
    }
}

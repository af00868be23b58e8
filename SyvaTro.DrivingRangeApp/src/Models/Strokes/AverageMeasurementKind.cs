/*
 * Selects how a stroke statistic is computed: plain average, or standard deviation by sum of
 * squares or by Welford's method.
 */
namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
    public enum AverageMeasurementKind
    {
        Average,
        StandardDeviationSumOfSquares,
        StandardDeviationWelford
    }
}

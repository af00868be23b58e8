/*
 * Holds one group of strokes: the shot count and four running statistics that AverageCollection
 * updates on every add and remove, namely the mean and Welford standard deviation of the raw
 * measurement and of the normalized ProBall measurement.
 */
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Models.Strokes;

namespace SyvaTro.DrivingRangeApp.Extensions.Collections
{
    public class AverageLeaf : BaseLeaf<StrokeWrapper>
    {
        /// <summary>
        /// Kept by AverageCollection; reaching zero removes this leaf.
        /// </summary>
        public int ShotCount { get; set; }

        public override string DebugString(int level = 0)
        {
            return $"[Pos:{GetPos()}] Id: {ReferenceItem.Id}, Created At: {ReferenceItem.Measurement.Time}, ShotCount: {ShotCount} \n";
        }
        
        public AverageMeasurement AverageMeasurement { get; } = new AverageMeasurement( AverageMeasurementKind.Average );

        public AverageMeasurement ConsistencyMeasurement { get; } = new AverageMeasurement( AverageMeasurementKind.StandardDeviationWelford );

        public AverageMeasurement NormalizedAverageMeasurement { get; } = new AverageMeasurement( AverageMeasurementKind.Average );

        public AverageMeasurement NormalizedConsistencyMeasurement
        {
            get;
        } = new AverageMeasurement( AverageMeasurementKind.StandardDeviationWelford );                
    }
}

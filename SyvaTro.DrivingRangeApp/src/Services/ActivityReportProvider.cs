/*
 * Turns recorded strokes into range practice report figures: an average combine score, a five-way
 * shot distribution for one club, a club's averaged landing point, and average and consistency
 * values. Every stroke-based method reads landing points through GetBallPosition, which picks
 * carry or total and prefers the pro-ball position when normalized. Strokes are grouped by target,
 * and each group's target is shifted by PracticeReportShotEvaluator toward the group's average
 * ball position before scoring or classifying. Distance to the player is measured from that
 * shifted point to the bay position. Only GetFormattableValues uses the injected average service.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Charts;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

#nullable enable
namespace SyvaTro.DrivingRangeApp.Services
{
    public class ActivityReportProvider : IActivityReportProvider
    {
        /// <summary>
        /// Source of grouped per-club averages; read only by GetFormattableValues.
        /// </summary>
        private readonly IAverageService _averageService;

        public ActivityReportProvider(IAverageService averageService)
        {
            _averageService = averageService;
        }

        /// <summary>
        /// Scores each stroke against its own target and averages all scores as one pool, so a
        /// target with more strokes weighs more. Example: scores 80 and 90 at one target and 100 at
        /// another give (80+90+100)/3 = 90.0.
        /// </summary>
        public double GetAverageCombineScore(IEnumerable<StrokeWrapper> strokes, PracticeReportDistanceType distanceType, bool isNormalized, Vector3 bayPosition)
        {
            var strokesByTarget = from s in strokes
                                  group s by s.Target;
            var combineScores = new List<int>();
            IEnumerator<IGrouping<Target, StrokeWrapper>> enumerator = strokesByTarget.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    IGrouping<Target, StrokeWrapper> targetStrokes = enumerator.Current;
                    Target target = targetStrokes.Key;
                    // Strokes without a target are left out of both the scores and the average.
                    if (target == null)
                    {
                        continue;
                    }

                    // The shifted target is computed once per target group and shared by all its
                    // strokes, so each stroke is judged against the group's adjusted point rather
                    // than the raw site location.
                    var positionAdjustedTargetPosition = PracticeReportShotEvaluator.GetAverageBallPositionAdjustedTargetPosition(targetStrokes, target.SiteLocation.ToVector3(), (StrokeWrapper stroke) => GetBallPosition(stroke, isNormalized, distanceType));
                    float shotDistanceToPlayer = Vector3.Distance(positionAdjustedTargetPosition, bayPosition);
                    IEnumerator<StrokeWrapper> strokeEnumerator = targetStrokes.GetEnumerator();
                    try
                    {
                        while (strokeEnumerator.MoveNext())
                        {
                            StrokeWrapper stroke = strokeEnumerator.Current;
                            var ballPosition = GetBallPosition(stroke, isNormalized, distanceType);
                            int combineScore = PracticeReportShotEvaluator.CalculateCombineScore(ballPosition, positionAdjustedTargetPosition, shotDistanceToPlayer);
                            combineScores.Add(combineScore);
                        }
                    }
                    finally { strokeEnumerator?.Dispose(); }
                }
            }
            finally { enumerator?.Dispose(); }

            // Empty input, or input with only untargeted strokes, gives 0.0, because Average on an
            // empty list would throw.
            if (!combineScores.Any())
            {
                return 0.0;
            }

            return combineScores.Average();
        }

        /// <summary>
        /// Counts how a club's strokes spread around their targets and returns five shares of the
        /// club's stroke count; with useAverageBallDistanceAsTarget false the raw target site
        /// location is the reference.
        /// </summary>
        public IEnumerable<ShotDistributionChartData> GetShotDistributionChartData(Club club, IEnumerable<StrokeWrapper> strokes, PracticeReportDistanceType distanceType, Vector3 bayPosition, bool isNormalized, bool useAverageBallDistanceAsTarget = true)
        {
            // Strokes of other clubs or without a target are dropped here, and the array length
            // becomes the shared denominator for every share.
            var clubStrokes = strokes.Where(s => s.Club != null && s.Club.Id == club.Id && s.Target != null).ToArray();
            IEnumerator<IGrouping<Target, StrokeWrapper>> enumerator = (from s in clubStrokes
                                                                        group s by s.Target).GetEnumerator();
            int centerStrokes = 0;
            int leftStrokes = 0;
            int rightStrokes = 0;
            int longStrokes = 0;
            int shortStrokes = 0;
            try
            {
                while (enumerator.MoveNext())
                {
                    IGrouping<Target, StrokeWrapper> targetStrokes = enumerator.Current;
                    var targetPosition = targetStrokes.Key.SiteLocation.ToVector3();
                    if (useAverageBallDistanceAsTarget)
                    {
                        targetPosition = PracticeReportShotEvaluator.GetAverageBallPositionAdjustedTargetPosition(targetStrokes, targetPosition, (StrokeWrapper stroke) => GetBallPosition(stroke, isNormalized, distanceType));
                    }

                    float shotDistanceToPlayer = Vector3.Distance(targetPosition, bayPosition);
                    foreach (StrokeWrapper item in targetStrokes)
                    {
                        Vector3 ballPosition = GetBallPosition(item, isNormalized, distanceType);
                        // The center check runs first and a centered stroke skips the direction
                        // test, so it is counted once as Center and never also as left, right,
                        // long or short.
                        if (PracticeReportShotEvaluator.GetIsBallInCenter(ballPosition, targetPosition, shotDistanceToPlayer))
                        {
                            centerStrokes++;
                            continue;
                        }

                        // Angle of the ball from the target line as seen from the bay;
                        // GetStrokeDirection maps it to a direction bucket.
                        float angleBetweenStrokeAndTarget = PracticeReportShotEvaluator.GetAngleBetweenStrokeAndTarget(ballPosition, targetPosition, bayPosition);
                        var strokeDirection = PracticeReportShotEvaluator.GetStrokeDirection(angleBetweenStrokeAndTarget);

                        switch (strokeDirection)
                        {
                            case PracticeReportShotEvaluator.StrokeDirection.Right:
                                rightStrokes++;
                                break;
                            case PracticeReportShotEvaluator.StrokeDirection.Left:
                                leftStrokes++;
                                break;
                            case PracticeReportShotEvaluator.StrokeDirection.Long:
                                longStrokes++;
                                break;
                            case PracticeReportShotEvaluator.StrokeDirection.Short:
                                shortStrokes++;
                                break;
                        }
                    }
                }
            }
            finally { enumerator?.Dispose(); }

            // Example: 10 club strokes with 4 centered and 3 left yield Center 0.4 and Left 0.3.
            return ConstructData(centerStrokes, leftStrokes, rightStrokes, longStrokes, shortStrokes, clubStrokes.Length);
        }

        /// <summary>
        /// Averages X, Y and Z separately over the group's landing points to give a virtual target;
        /// landing X values 100 and 110 give X 105.
        /// </summary>
        public Vector3 GetVirtualTargetPosition(IGrouping<Club, StrokeWrapper> group, bool isNormalized, PracticeReportDistanceType distanceType)
        {
            var ballPositions = group
                .Select(stroke => GetBallPosition(stroke, isNormalized, distanceType))
                .ToArray();

            return new Vector3(ballPositions.Average(pos => pos.X), ballPositions.Average(pos => pos.Y), ballPositions.Average(pos => pos.Z));
        }

        /// <summary>
        /// isCarry false selects the Total format set whatever useCarryActual is; otherwise
        /// useCarryActual chooses CarryActual over Carry. isNormalized picks the normalized
        /// measurements instead of the plain ones.
        /// </summary>
        public (IFormattableValue Average, IFormattableValue Consistency) GetFormattableValues(string clubId, bool isNormalized, bool isCarry, bool useCarryActual)
        {
            var groupedAveragesById = _averageService.GetGroupedAveragesById(clubId);
            
            var formatInfo = useCarryActual ? "CarryActual" : "Carry";

            if (!isCarry)
            {
                formatInfo = "Total";
            }

            var formatInfoDictionary = Formatting.Current[formatInfo];
            IFormattableValue average, consistency;

            if (isNormalized)
            {
                average = formatInfoDictionary[groupedAveragesById.NormalizedAverageMeasurement];
                consistency = formatInfoDictionary[groupedAveragesById.NormalizedConsistencyMeasurement];
            }
            else
            {
                average = formatInfoDictionary[groupedAveragesById.AverageMeasurement];
                consistency = formatInfoDictionary[groupedAveragesById.ConsistencyMeasurement];
            }

            return (average, consistency);
        }

        public (double Average, double Consistency) GetAverageAndConsistencyForClub(Club? club, IEnumerable<BaseActivityClubViewModel> clubViewModels)
        {
            if (club == null)
            {
                return (0.0, 0.0);
            }

            // The first view model whose club Id equals the given club's Id is used; if none
            // matches, the result is (0.0, 0.0), as for a null club.
            BaseActivityClubViewModel? baseActivityClubViewModel = clubViewModels.FirstOrDefault(cvm => cvm.Club.Id.Equals(club.Id));
            if (baseActivityClubViewModel == null)
            {
                return (0.0, 0.0);
            }

            // Unset average or consistency values come back as 0.0.
            return (baseActivityClubViewModel.ClubAverageValue.GetValueOrDefault(), baseActivityClubViewModel.ClubConsistencyValue.GetValueOrDefault());
        }

        /// <summary>
        /// Carry reads the carry positions, any other type the total positions. The pro-ball
        /// position is used only when isNormalized is true and it has a value; otherwise the site
        /// position is used, and a missing one becomes Vector3.Zero. Example: normalized with no
        /// pro-ball carry falls back to the site carry point.
        /// </summary>
        private Vector3 GetBallPosition(StrokeWrapper stroke, bool isNormalized, PracticeReportDistanceType distanceType)
        {
            return ((distanceType == PracticeReportDistanceType.Carry) ? ((!isNormalized || !stroke.ProBallCarryBallPosition.HasValue) ? stroke.SiteCarryBallPosition.GetValueOrDefault() : stroke.ProBallCarryBallPosition.Value) : ((!isNormalized || !stroke.ProBallTotalBallPosition.HasValue) ? stroke.SiteTotalBallPosition.GetValueOrDefault() : stroke.ProBallTotalBallPosition.Value));
        }

        /// <summary>
        /// Iterator yielding Center, Left, Right, Long and Short in that fixed order; each share is
        /// count divided by total as a float, and ShotCount keeps the raw count.
        /// </summary>
        private IEnumerable<ShotDistributionChartData> ConstructData(int centerStrokes, int leftStrokes, int rightStrokes, int longStrokes, int shortStrokes, int totalStrokes)
        {
            yield return new ShotDistributionChartData((float)centerStrokes / totalStrokes) { Group = ShotDistributionChartDataGroup.Center, ShotCount = centerStrokes };
            yield return new ShotDistributionChartData((float)leftStrokes / totalStrokes) { Group = ShotDistributionChartDataGroup.Left, ShotCount = leftStrokes };
            yield return new ShotDistributionChartData((float)rightStrokes / totalStrokes) { Group = ShotDistributionChartDataGroup.Right, ShotCount = rightStrokes };
            yield return new ShotDistributionChartData((float)longStrokes / totalStrokes) { Group = ShotDistributionChartDataGroup.Long, ShotCount = longStrokes };
            yield return new ShotDistributionChartData((float)shortStrokes / totalStrokes) { Group = ShotDistributionChartDataGroup.Short, ShotCount = shortStrokes };
        }
    }
}

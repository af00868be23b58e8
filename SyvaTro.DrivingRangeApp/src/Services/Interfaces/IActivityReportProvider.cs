/*
 * Declares the report calculations that implementers supply: an average combine score over
 * strokes, shot distribution chart data per club, a virtual target position for a group of
 * strokes, and an average with a consistency value, either as formattable values by club id or as
 * doubles from club view models.
 */
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Skia.Charts;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

#nullable enable
namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Scores, averages and shot distribution for the practice reports.
    /// </summary>
    public interface IActivityReportProvider
    {
        double GetAverageCombineScore(IEnumerable<StrokeWrapper> strokes, PracticeReportDistanceType distanceType, bool isNormalized, Vector3 bayPosition);

        /// <summary>
        /// Callers that omit the last argument get useAverageBallDistanceAsTarget set to true.
        /// </summary>
        IEnumerable<ShotDistributionChartData> GetShotDistributionChartData(Club club, IEnumerable<StrokeWrapper> strokes, PracticeReportDistanceType distanceType, Vector3 bayPosition, bool isNormalized, bool useAverageBallDistanceAsTarget = true);

        /// <summary>
        /// Takes the strokes of one club, grouped and keyed by that club.
        /// </summary>
        Vector3 GetVirtualTargetPosition(IGrouping<Club, StrokeWrapper> group, bool isNormalized, PracticeReportDistanceType distanceType);

        (IFormattableValue Average, IFormattableValue Consistency) GetFormattableValues(string clubId, bool isNormalized, bool isCarry, bool useCarryActual);

        (double Average, double Consistency) GetAverageAndConsistencyForClub(Club? club, IEnumerable<BaseActivityClubViewModel> clubViewModels);
    }
}

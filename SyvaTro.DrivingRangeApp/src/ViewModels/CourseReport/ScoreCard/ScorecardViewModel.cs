/*
 * Holds the hole headers and the per-player score rows, and flattens them column by column so that
 * each hole's header is followed by every player's cell for that hole.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

public class ScorecardViewModel
{
    /// <summary>
    /// Interleaves the rows by position. Headers [H1, H2] with scores [[A1, A2], [B1, B2]] give H1,
    /// A1, B1, H2, A2, B2. A row shorter than the others simply drops out of the later positions.
    /// </summary>
    private static List<object> CombineHeadersAndScores(IEnumerable<List<object>> rows)
    {
        return rows
            .SelectMany(inner => inner.Select((item, index) => (item, index)))
            .GroupBy(i => i.index, i => i.item)
            .Select(g => g.ToList())
            .SelectMany(x => x)
            .ToList();
    }

    /// <summary>
    /// Rebuilt on every get, so it reflects the current Headers and Scores but returns a new list
    /// each time.
    /// </summary>
    public List<object> CombinedList
    {
        get
        {
            var rows = new List<List<object>>
            {
                Headers.Select(x => (object)x).ToList()
            };

            rows.AddRange(Scores.Select(scoreList => scoreList.Select(x => (object)x).ToList()));

            return CombineHeadersAndScores(rows);
        }
    }

    public List<HoleHeaderViewModel> Headers { get; } = new List<HoleHeaderViewModel>();

    public List<List<HoleScoreViewModel>> Scores { get; } = new List<List<HoleScoreViewModel>>();
}

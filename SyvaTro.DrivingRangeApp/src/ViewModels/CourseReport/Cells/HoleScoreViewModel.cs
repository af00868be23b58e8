/*
 * Score card cell for one player's result on one hole, or for a total. The per-hole constructor
 * picks a background marker from the gap between gross score and par, and makes the cell
 * selectable. The total constructor copies the total into GrossScore and Total, leaves the hole
 * fields at their defaults and makes the cell unselectable.
 */
using System;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;

public class HoleScoreViewModel : BaseReportCellViewModel
{
    private string _cellBackgroundImage;

    public Guid Id { get; } = Guid.NewGuid();

    public int? HoleNumber { get; }

    public bool IsPlayed { get; }

    public int Par { get; }

    public int GrossScore { get; }

    public int NetScore { get; }

    /// <summary>
    /// Stays null unless a positive value was passed, so zero points show as no value.
    /// </summary>
    public int? StablefortPoints { get; }

    public int HcpStrokes { get; }

    public int Mulligans { get; }

    public int Total { get; }

    public string CellBackgroundImage
    {
        get => _cellBackgroundImage;
        set
        {
            SetProperty(ref _cellBackgroundImage, value);
            // IsScoreBackgroundImageDark is derived from this value, so it must be notified too,
            // or bound views keep the old state.
            RaisePropertyChanged(() => IsScoreBackgroundImageDark);
        }
    }

    public bool IsScoreBackgroundImageDark =>
        CellBackgroundImage == "ic_score_card_cell_double_square" || 
        CellBackgroundImage == "ic_score_card_cell_double_circle";

    public int MulligansCount { get; }

    public int ExtraShotsCount { get; }

    public HoleScoreViewModel(
        int holeNumber,
        bool isPlayed,
        int par,
        int grossScore,
        int netScore,
        int stablefortPoints,
        int hcpStrokes,
        int mulligans,
        bool isLastPlayer,
        bool isLastInSet)
    {
        HoleNumber = holeNumber;
        IsPlayed = isPlayed;
        Par = par;
        GrossScore = grossScore;
        NetScore = netScore;
        HcpStrokes = hcpStrokes;
        Mulligans = mulligans;

        if (stablefortPoints > 0)
        {
            StablefortPoints = stablefortPoints;
        }

        ScoreCardCellParams = new ScoreCardCellParams(isLastInSet, isLastPlayer, false, true);
        CellBackgroundImage = GetBackgroundFromScore(par, GrossScore);
        MulligansCount = Mulligans;
        ExtraShotsCount = HcpStrokes;

    }

    public HoleScoreViewModel(
        int total,
        bool isLastPlayer,
        bool isLastInSet)
    {
        GrossScore = Total = total;
        CellBackgroundImage = string.Empty;
        ScoreCardCellParams = new ScoreCardCellParams(isLastInSet, isLastPlayer, false, false);
    }

    /// <summary>
    /// Maps the score against par to a marker. With par 4: a score of 5 gives the square, 6 or more
    /// gives the double square, 4 gives no marker, 3 gives the circle, and 2 or 1 gives the double
    /// circle.
    /// </summary>
    private static string GetBackgroundFromScore(int par, int score)
    {
        if (par == score)
        {
            return string.Empty;
        }
        
        if (score > par)
        {
            return score - par == 1
                ? "ic_score_card_cell_square"
                : "ic_score_card_cell_double_square";
        }
        
        if (par - score == 1)
        {
            return "ic_score_card_cell_circle";
        }
        
        // A score of zero or below, such as an unplayed hole two or more under par, gets no
        // marker.
        return score > 0
            ? "ic_score_card_cell_double_circle"
            : string.Empty;
    }
}

/*
 * Read-only layout flags for one score card cell. The constructor takes last-player before header
 * and selectable, which differs from the property order, so positional callers must follow that
 * order.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

public readonly struct ScoreCardCellParams
{
    public bool IsLastInSet { get; }

    public bool IsSelectable { get; }

    public bool IsHeaderCell { get; }

    public bool IsLastPlayer { get; }

    public ScoreCardCellParams(
        bool isLastInSet, 
        bool isLastPlayer,
        bool isHeaderCell,
        bool isSelectable)
    {
        IsLastInSet = isLastInSet;
        IsLastPlayer = isLastPlayer;
        IsHeaderCell = isHeaderCell;
        IsSelectable = isSelectable;
    }
}

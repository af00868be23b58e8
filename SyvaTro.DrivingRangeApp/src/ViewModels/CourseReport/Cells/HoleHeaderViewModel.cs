/*
 * Header cell for a score card column with a title and subtitle. It is flagged as a header cell,
 * is never flagged as the last player, and is selectable only when it is not an in/out column.
 */
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;

public class HoleHeaderViewModel : BaseReportCellViewModel
{
    public string Title { get; }

    public string SubTitle { get; }

    public HoleHeaderViewModel(
        string title,
        string subTitle,
        bool isInOutColumn,
        bool isLastInSet)
    {
        Title = title;
        SubTitle = subTitle;
        ScoreCardCellParams = new ScoreCardCellParams(isLastInSet, false ,true, !isInOutColumn);
    }
}

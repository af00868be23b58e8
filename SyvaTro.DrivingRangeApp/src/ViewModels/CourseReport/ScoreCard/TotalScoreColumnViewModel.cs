/*
 * Edge column that passes false as the first-column flag.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

public class TotalScoreColumnViewModel : BaseCourseReportEdgeColumnViewModel
{
    public TotalScoreColumnViewModel(string title, string subTitle)
        : base(false, title, subTitle)
    {
    }
}

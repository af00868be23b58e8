/*
 * Edge column that passes true as the first-column flag.
 */
namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

public class PlayersColumnViewModel : BaseCourseReportEdgeColumnViewModel
{
    public PlayersColumnViewModel(string title, string subTitle)
        : base(true, title, subTitle)
    {
    }
}

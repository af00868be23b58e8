/*
 * Base for score card cells. It holds a selection flag that raises change notifications, and the
 * layout flags that each cell subclass sets in its constructor.
 */
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;

public abstract class BaseReportCellViewModel : MvvmCross.ViewModels.MvxNotifyPropertyChanged
{
    private bool _isSelected;

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public ScoreCardCellParams ScoreCardCellParams { get; set; }
}

/*
 * Score card edge column with a notifying title, subtitle and first-column flag, plus the items
 * shown in it. Subclasses only fix the first-column flag.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

public class BaseCourseReportEdgeColumnViewModel : MvvmCross.ViewModels.MvxNotifyPropertyChanged
{
    private string _title;
    private string _subTitle;
    private bool _isFirstColumn;

    /// <summary>
    /// Items are added to this one list, which is never replaced; adding or removing items raises
    /// no change notification.
    /// </summary>
    public IList<EdgeItemViewModel> Values { get; } = new List<EdgeItemViewModel>();

    public BaseCourseReportEdgeColumnViewModel(bool isFirstColumn, string title, string subTitle)
    {
        IsFirstColumn = isFirstColumn;
        Title = title;
        SubTitle = subTitle;
    }

    public bool IsFirstColumn { get => _isFirstColumn; set => SetProperty(ref _isFirstColumn, value); }

    public string Title { get => _title; set => SetProperty(ref _title, value); }

    public string SubTitle { get => _subTitle; set => SetProperty(ref _subTitle, value); }
}

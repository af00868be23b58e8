/*
 * Bindable filter option for an activity list: a title produced on demand by a delegate, a
 * selection flag and an optional set of activity kinds, with changes to the flag and the kinds
 * raised through MvvmCross SetProperty.
 */
using System;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Gql;

namespace SyvaTro.DrivingRangeApp.Models.ActivityList;

public class ActivityListFilterModel : MvxNotifyPropertyChanged
{
    private readonly Func<string> _titleFunc;

    /// <summary>
    /// Calls the delegate on every read, so the text is always current, but no change notification
    /// is raised for it; a null delegate throws here.
    /// </summary>
    public string Title => _titleFunc.Invoke();

    private bool _isSelected;

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    private ActivityKind[] _activityKinds;

    public ActivityKind[] ActivityKinds
    {
        get => _activityKinds;
        set => SetProperty(ref _activityKinds, value);
    }

    public ActivityListFilterModel(Func<string> titleFunc, ActivityKind[] activityKinds = null, bool isSelected = false)
    {
        _titleFunc = titleFunc;
        IsSelected = isSelected;
        ActivityKinds = activityKinds;
    }
}

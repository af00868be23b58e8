/*
 * Holds the state of one leaderboard filter: its options, the chosen option's display text, and
 * flags for whether its option list is shown and whether it can be used. Choosing through
 * SelectValueCommand marks that option as selected and copies its Value into the filter's Value,
 * which outside code watches to react to a new choice.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace SyvaTro.DrivingRangeApp.ViewModels.Games
{
  public class GamesLeaderboardFilterViewModel : MvxNotifyPropertyChanged
  {
    private string _title;
    private string _value;
    private bool _visible;

    public string Title
    {
      get => _title;
      set => SetProperty(ref _title, value);
    }

    public string Value
    {
      get => _value;
      set => SetProperty(ref _value, value);
    }

    public bool Visible
    {
      get => _visible;
      set => SetProperty(ref _visible, value);
    }

    private bool _enabled = true;
    public bool Enabled
    {
      get => _enabled;
      set => SetProperty(ref _enabled, value);
    }

    public MvxObservableCollection<FilterValueViewModel> PossibleValues { get; } = new MvxObservableCollection<FilterValueViewModel>();
    public IMvxCommand<FilterValueViewModel> SelectValueCommand { get; }

    public GamesLeaderboardFilterViewModel() {
      SelectValueCommand = new MvxCommand<FilterValueViewModel>(DoSelectValueCommand);
    }

    /// <summary>
    /// Finds the entry to mark by QueryValue, so the argument need not be the same instance held in
    /// PossibleValues. A matching QueryValue must exist or First throws. A null argument is
    /// ignored.
    /// </summary>
    private void DoSelectValueCommand(FilterValueViewModel value) {
      if (value == null) {
        return;
      }

      var selected = PossibleValues.First(v => v.QueryValue == value.QueryValue);

      // Deselect all
      foreach (var filterValue in PossibleValues.Where(v => v != value))
      {
        filterValue.Selected = false;
      }

      selected.Selected = true;
      // SetProperty raises a notification only when the text differs, so choosing the current
      // option again does not notify.
      Value = selected.Value;
    }

    public string TestIdentifier { get; set; }
    public string TableTestIdentifier { get; set; }
  }

  public class FilterValueViewModel : MvxNotifyPropertyChanged
  {
    public FilterValueViewModel()
    {
    }

    private string _value;
    private bool _selected;

    public string Value
    {
      get => _value;
      set => SetProperty(ref _value, value);
    }

    public bool Selected
    {
      get => _selected;
      set => SetProperty(ref _selected, value);
    }

    public string QueryValue { get; set; }
    public Func<string> ValueRefresh { get; set; }
    public string ValueTestIdentifier { get; } = "Leaderboard_FilterValueItem";
    public string CheckedTestIdentifier { get; } = "Leaderboard_CheckedItem";
  }
}

/*
 * Bindable row for a club bag list, built in one of two shapes. One shape wraps a MyBagClub with
 * its average distances. The other is a text-only info or header row, whose BagClub stays null so
 * ShortName is empty. The fill bar ratio divides the average distance in the current unit by the
 * largest distance in the row's group, which the owner pushes in through GroupMaxDistance.
 * IsEnabled and IsSelected both write ClubState, so the order in which they are set decides the
 * final state.
 */
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Extensions;

namespace SyvaTro.DrivingRangeApp.Models.Clubs;

public class BagClubModel : MvxNotifyPropertyChanged
{
    public MyBagClub BagClub { get; private set; }
    public double AverageDistanceInCurrentUnit { get; set; }
    public double AverageDistanceInMeters { get; set; }
    public bool IsActive { get; }
    public bool IsInfoItem { get; }
    public bool IsHeaderItem { get; }

    private double _groupMaxDistance;

    /// <summary>
    /// Example: an average of 150 with a group max of 200 gives 0.75, so FillPercentageValue is 75;
    /// a max of 0 gives 0 to avoid division by zero.
    /// </summary>
    public double FillPercentage =>
        GroupMaxDistance != 0
            ? AverageDistanceInCurrentUnit / GroupMaxDistance
            : 0;

    public double FillPercentageValue => FillPercentage * 100;

    private readonly string _manufacturer = string.Empty;
    private readonly string _model = string.Empty;

    public string SecondaryInfoText => $"{_manufacturer} {_model}";
    public bool HasSecondaryInfo => !string.IsNullOrWhiteSpace(SecondaryInfoText);

    public string InfoCellText { get; } = string.Empty;
    public string ShortName => BagClub?.GetShortName() ?? string.Empty;

    public double GroupMaxDistance
    {
        get => _groupMaxDistance;
        set
        {
            SetProperty(ref _groupMaxDistance, value);
            // FillPercentage is computed from this value, so its change has to be raised by hand
            // for bound views to redraw.
            RaisePropertyChanged(() => FillPercentage);
        }
    }

    public BagClubModel() { }

    /// <summary>
    /// Info rows are never active and have no club, so distances stay 0.
    /// </summary>
    public BagClubModel(string infoText, bool isHeader)
    {
        InfoCellText = infoText;
        IsHeaderItem = isHeader;
        IsInfoItem = true;
        IsActive = false;
    }

    public BagClubModel(MyBagClub bagClub, double averageDistanceInMeters, double averageDistanceInCurrentUnit, bool isActive = true)
    {
        AverageDistanceInMeters = averageDistanceInMeters;
        AverageDistanceInCurrentUnit = averageDistanceInCurrentUnit;
        IsActive = isActive;
        IsInfoItem = false;
        IsHeaderItem = false;
        SetBagClub(bagClub);
    }

    /// <summary>
    /// Mutates the caller's MyBagClub in place, setting an uppercase DisplayName and copying the
    /// club head type; a null club or missing Data.ClubHead throws.
    /// </summary>
    private void SetBagClub(MyBagClub bagClub)
    {
        BagClub = bagClub;
        BagClub.DisplayName = bagClub.Name().ToUpper();
        BagClub.Type = bagClub.Data.ClubHead.Type;
    }

    public string Title { get; set; }

    private bool _isSelected;

    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            _isSelected = value;

            RaisePropertyChanged(() => IsSelected);

            // Disabled wins over selection: while IsEnabled is false, selecting still leaves the
            // state Disabled. Change notification for IsSelected is raised even when the value is
            // unchanged.
            if (!IsEnabled)
                ClubState = PracticeClubBagState.Disabled;
            else
                ClubState = value ? PracticeClubBagState.Selected : PracticeClubBagState.Default;
        }
    }

    private bool _isEnabled;

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            SetProperty(ref _isEnabled, value);
            // Enabling resets the state to Default even for a selected row, so set IsEnabled
            // before IsSelected to end up Selected.
            ClubState = value ? PracticeClubBagState.Default : PracticeClubBagState.Disabled;
        }
    }

    private bool _isClickable;

    public bool IsClickable
    {
        get => _isClickable;
        set => SetProperty(ref _isClickable, value);
    }

    private bool _isCheckBoxVisible;

    public bool IsCheckBoxVisible
    {
        get => _isCheckBoxVisible;
        set => SetProperty(ref _isCheckBoxVisible, value);
    }

    private PracticeClubBagState _clubState;

    public PracticeClubBagState ClubState
    {
        get => _clubState;
        set => SetProperty(ref _clubState, value);
    }
}

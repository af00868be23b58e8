namespace SyvaTro.DrivingRangeApp.Models.Clubs;

/// <summary>
/// How a club card in the bag selection is shown.
/// </summary>
public enum PracticeClubBagState
{
    Default,
    Selected,
    Disabled
}

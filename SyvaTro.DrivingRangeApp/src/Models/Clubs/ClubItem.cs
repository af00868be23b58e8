/*
 * Bindable club entry for selection lists. It wraps an API Club together with a display name, bag
 * club id, kind, colour and a selection flag, each raising change notification through
 * SetProperty. CompareTo is a field-by-field equality test that returns a bool, not an ordering.
 * TestIdentifier builds an identifier string from the club id.
 */
using System.Drawing;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Extensions;
using Club = SyvaTro.Api.Range.Abstractions.Models.Club;

namespace SyvaTro.DrivingRangeApp.Models.Clubs;

public class ClubItem : MvxNotifyPropertyChanged
{
    private Club _club;
    private string _name;
    private string _bagClubId;
    private string _kind;
    private bool _selected;

    /// <summary>
    /// Name defaults to "-" when no name is given.
    /// </summary>
    public ClubItem(string name = "-") => Name = name;

    public Color Color { get; set; }

    public bool IsAll { get; set; }

    public bool DisplayFullName { get; set; }
	
    public Club Club
    {
        get
        {
            return _club;
        }
        set
        {
            SetProperty(ref _club, value);
        }
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            SetProperty(ref _name, value);
        }
    }

    public string BagClubId
    {
        get
        {
            return _bagClubId;
        }
        set
        {
            SetProperty(ref _bagClubId, value);
        }
    }

    public string Kind
    {
        get
        {
            return _kind;
        }
        set
        {
            SetProperty(ref _kind, value);
        }
    }

    public bool Selected
    {
        get
        {
            return _selected;
        }
        set
        {
            SetProperty(ref _selected, value);
        }
    }

    /// <summary>
    /// False if either Club is null or the other item is null. Otherwise it compares colour, IsAll,
    /// Name and the club's Id, Name, ShortName and Type using ordinal string equality. Selected,
    /// Kind, BagClubId and DisplayFullName are ignored.
    /// </summary>
    public bool CompareTo(ClubItem toClubItem) =>
        Club != null && toClubItem != null && toClubItem.Club != null &&
        Color == toClubItem.Color &&
        IsAll == toClubItem.IsAll &&
        string.Equals(Name, toClubItem.Name) &&
        string.Equals(Club.Id, toClubItem.Club.Id) &&
        string.Equals(Club.Name, toClubItem.Club.Name) &&
        string.Equals(Club.ShortName, toClubItem.Club.ShortName) &&
        string.Equals(Club.Type, toClubItem.Club.Type);

    /// <summary>
    /// Reads Club.Id directly, so a null Club throws. Every space in the result is removed: a club
    /// id whose SafeTrim value is "Driver 1" yields "Practice_ClubItemId_Driver1".
    /// </summary>
    public string TestIdentifier
    {
        get
        {
            var toReturn = "Practice_ClubItemId_" + Club.Id.SafeTrim();
            if (!string.IsNullOrEmpty(toReturn))
                return toReturn.Contains(" ") ? toReturn.Replace(" ", string.Empty) : toReturn;
            return string.Empty;
        }
    }
}

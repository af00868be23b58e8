/*
 * UI states for club selection as records with value equality. A base record carries an optional
 * title and subtitle. Nested sealed records add a club list, a button's text and
 * enabled/processing flags, or a club count, each forwarding title and subtitle to the base.
 */
using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Models.Clubs;

public record ClubSelectionState(string? Title = null, string? SubTitle = null)
{
    public sealed record ClubsState(
        List<BagClubModel> ClubBagModels,
        string? Title = null,
        string? SubTitle = null)
        : ClubSelectionState(Title, SubTitle);

    public sealed record ButtonState(
        string Text,
        bool IsEnabled,
        bool? IsProcessing = null,
        string? Title = null,
        string? SubTitle = null)
        : ClubSelectionState(Title, SubTitle);

    public sealed record NumberOfClubsState(
        int NumberOfClubs,
        string? Title = null,
        string? SubTitle = null)
        : ClubSelectionState(Title, SubTitle);
};

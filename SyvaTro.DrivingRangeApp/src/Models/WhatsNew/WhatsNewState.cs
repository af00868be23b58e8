/*
 * Base record with two sealed variants for the What's New screen: a list of info cards, or pager
 * position and button settings.
 */
using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

namespace SyvaTro.DrivingRangeApp.Models.WhatsNew;

public record WhatsNewState
{
    public sealed record WhatsNewListState(IEnumerable<InfoCard> InfoCards) : WhatsNewState;
    public sealed record WhatsNewPagerState(int SelectedIndex, string PrimaryButtonText, string SkipButtonText, bool ShowSkip) : WhatsNewState;
}

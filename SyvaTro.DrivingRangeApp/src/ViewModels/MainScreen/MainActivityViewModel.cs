/*
 * Backs the main tabbed screen. The constructor builds five tab fragments, each pairing a view
 * type with a view model request, plus a matching array of tab titles and icons, and loads the
 * debug menu items. Initialize subscribes to debug-menu and membership events with main-thread
 * delivery and keeps the subscription tokens in LonglifeEventTokens. On a language change, the tab
 * titles are rebuilt first and only then is a value pushed on LanguageChanged, so listeners read
 * the new titles.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.Services;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Events.Memberships;
using SyvaTro.DrivingRangeApp.Models.Home;
using SyvaTro.DrivingRangeApp.Models.Shared;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Facility;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

#nullable enable

namespace SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

public class MainActivityViewModel : BaseViewModel
{
    private readonly IDebugService _debugService;
    /// <summary>
    /// Signals that TabInfo was rebuilt for a new language; the value pushed here is 0 and carries
    /// no data.
    /// </summary>
    public readonly ISubject<int> LanguageChanged = new Subject<int>();
    public List<FragmentInfo> FragmentInfo { get; private set; }
    public TabInfo[] TabInfo { get; private set; }
    private List<DebugMenuItem>? _debugMenuItems;

    public List<DebugMenuItem>? DebugMenuItems
    {
        get => _debugMenuItems;
        // The setter raises change notification on every assignment, even when the same list is
        // assigned again.
        private set
        {
            _debugMenuItems = value;
            RaisePropertyChanged(() => DebugMenuItems);
        }
    }

    public MainActivityViewModel(
        IQuavitoEventService eventService,
        IMvxNavigationService navigationService,
        IMvxViewFinder viewsContainer,
        IDebugService debugService)
        : base(eventService, navigationService)
    {
        _debugService = debugService;
        
        // Init and InitTabs fill FragmentInfo and TabInfo here, so both are non-null before any
        // binding reads them.
        Init(viewsContainer);
        InitTabs();
        // Takes a first copy of the debug items so the property is filled before Initialize
        // subscribes to later changes.
        OnDebugMenuItemsChanged();
    }

    [MemberNotNull(nameof(FragmentInfo))]
    private void Init(IMvxViewFinder viewsContainer)
    {
        FragmentInfo = new List<FragmentInfo>
        {
            new(viewsContainer.GetViewType(typeof(PlayerProfileTabViewModel)),
                new MvxViewModelRequest<PlayerProfileTabViewModel>()),
            new(viewsContainer.GetViewType(typeof(ActivityTabViewModel)),
                new MvxViewModelRequest<ActivityTabViewModel>()),
            new(viewsContainer.GetViewType(typeof(QuickLoginConnectViewModel)),
                new MvxViewModelRequest<QuickLoginConnectViewModel>()),
            new(viewsContainer.GetViewType(typeof(GamesLeaderboardsViewModel)),
                new MvxViewModelRequest<GamesLeaderboardsViewModel>()),
            new(viewsContainer.GetViewType(typeof(FacilityTabViewModel)),
                new MvxViewModelRequest<FacilityTabViewModel>())
        };
    }

    public override Task Initialize()
    {
        LonglifeEventTokens.Add(EventService.GetEvent<DebugMenuItemsChangedEvent>()
            .Subscribe(OnDebugMenuItemsChanged, ThreadOption.MainThread));
        LonglifeEventTokens.Add(EventService.GetEvent<MembershipExpirationTimeThresholdExceededEvent>()
            .Subscribe(ShowMembershipExpirationTimeThresholdExceededEvent, ThreadOption.MainThread));
        LonglifeEventTokens.Add(EventService
            .GetEvent<Models.Events.Memberships.MembershipsExpiresInOneHourEvent>()
            .Subscribe(ShowMembershipsExpiresInOneHourEvent, ThreadOption.MainThread));
        return base.Initialize();
    }

    protected override void OnLanguageWillChangeEvent()
    {
        // Tab titles are read from Strings at call time, so rebuilding before the notification
        // gives listeners the new language.
        InitTabs();
        LanguageChanged.OnNext(0);
    }

    /// <summary>
    /// Returns the position of the fragment whose view model type matches, or -1 when none does;
    /// for typeof(ActivityTabViewModel) the result is 1.
    /// </summary>
    public int GetFragmentIndex(Type viewModelType) => FragmentInfo.FindIndex(f => f.ViewModelType == viewModelType);

    /// <summary>
    /// Copies the service's items into a new list, so bindings get a new reference and the copy is
    /// unaffected if the service's collection later changes.
    /// </summary>
    private void OnDebugMenuItemsChanged() => DebugMenuItems = new List<DebugMenuItem>(_debugService.DebugMenuItems);

    [MemberNotNull(nameof(TabInfo))]
    private void InitTabs()
    {
        // Five entries in the same order and count as FragmentInfo; the third, at the quick-login
        // connect fragment's position, has an empty title and icon.
        TabInfo = new[]
        {
            new TabInfo(Strings.ProfileTabTitle.ToTitleCase(), "ic_main"),
            new TabInfo(Strings.ActivityTabTitle.ToTitleCase(), "ic_activity"),
            new TabInfo(string.Empty, string.Empty),
            new TabInfo(Strings.ActivityGameLeaderboardTitle.ToTitleCase(), "ic_games"),
            new TabInfo(Strings.FacilityTabViewTitle.ToTitleCase(), "ic_facility")
        };
    }
}

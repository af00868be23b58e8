/*
 * Shows one section of friends or recently played players and keeps it current. Prepare copies in
 * the section's status and friends. On first appearance the title is set and a state holding the
 * title and players is posted to observers. Opening a profile first subscribes to the repository's
 * refresh stream. The next friend it emits updates, removes or leaves the list, and then the state
 * is re-posted, or the page closes when no players remain.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using System.Collections.Immutable;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ReactiveUI;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Friends;

public class PlayersDetailedViewModel : BaseViewModel<FriendsSection>
{
    private readonly ILogger<PlayersDetailedViewModel> _logger;
    private readonly IFriendsRepository _friendsRepository;
    /// <summary>
    /// Holds the refresh subscriptions; UpdatePlayers clears it after handling one friend.
    /// </summary>
    private readonly CompositeDisposable _compositeDisposable = new();

    private FriendsStatus _status;
    /// <summary>
    /// Immutable, so each change assigns a new list instead of mutating a shared one.
    /// </summary>
    private ImmutableList<Friend> _players = ImmutableList<Friend>.Empty;

    private readonly MutableObservableData<PlayersState> _playersState = new();

    public ObservableData<PlayersState> FriendsStateObservable() => _playersState;


    public IMvxAsyncCommand CloseCommand { get; }

    public IMvxAsyncCommand<Friend> NavigateToCommand { get; }

    public PlayersDetailedViewModel(
        ILogger<PlayersDetailedViewModel> logger,
        IQuavitoEventService eventService,
        IMvxNavigationService navigationService,
        IFriendsRepository friendsRepository)
        : base(eventService, navigationService)
    {
        _logger = logger;
        _friendsRepository = friendsRepository;
        CloseCommand = new MvxAsyncCommand(() => NavigationService.Close(this));
        NavigateToCommand = new MvxAsyncCommand<Friend>(OnNavigateTo);
    }

    /// <summary>
    /// A null section or an empty friend list leaves the status and players unchanged. Otherwise
    /// the friends are appended to any players already held.
    /// </summary>
    public override void Prepare(FriendsSection parameter)
    {
        if (parameter == null || parameter.Friends.IsNullOrEmpty())
        {
            return;
        }

        _status = parameter.Section.Status;
        _players = _players.AddRange(parameter.Friends);
    }

    protected override void ViewAppearingInitially()
    {
        // With no players, nothing is posted and the base handler is skipped.
        if (_players.Count == 0)
        {
            return;
        }

        UpdateTitle();
        PlayersListState(_players);

        base.ViewAppearingInitially();
    }

    private void UpdateTitle()
    {
        if (_players.Count == 0)
        {
            ViewTitle = Strings.FriendsTabTitle;
            return;
        }

        // Recently played sections get a fixed title. Other sections get a title with the player
        // count inserted, for example "3" for three players.
        ViewTitle = _status == FriendsStatus.RecentlyPlayed
            ? Strings.Recently_Played
            : Strings.Friends_Requests_Count.TranslateFormat("count", _players.Count.ToString());
    }

    private void PlayersListState(IEnumerable<Friend> players)
    {
        _playersState.PostValue(new PlayersState(ViewTitle, players));
    }

    /// <summary>
    /// Updates arrive on the main thread scheduler, so the list, title and close command are all
    /// touched on the UI thread.
    /// </summary>
    private void RefreshPlayers()
    {
        _logger.LogInformation("Refreshing players");
        _friendsRepository.GetRefreshFriendSubject()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(UpdatePlayers)
            .DisposeWith(_compositeDisposable);
    }

    /// <summary>
    /// A friend whose Id is not in the list changes nothing, but the title and state are still
    /// re-posted.
    /// </summary>
    private void UpdatePlayers(Friend friend)
    {
        _logger.LogInformation("Updating players - Current Count: {FriendsCount}", _players.Count);
        var index = _players.FindIndex(f => f.Id == friend.Id);
        if (index >= 0)
        {
            var currentFriend = _players[index];
            // Outside recently played sections, a changed friend status means the player no longer
            // belongs in this section, so the player is removed. Otherwise the friendship id and
            // status are copied onto the existing entry.
            if (_status != FriendsStatus.RecentlyPlayed && currentFriend.FriendStatus != friend.FriendStatus)
            {
                _logger.LogInformation("Removing friend at Index: {FriendIndex}", index);
                _players = _players.RemoveAt(index);
            }
            else
            {
                var updatedFriend = currentFriend with
                {
                    FriendshipId = friend.FriendshipId,
                    FriendStatus = friend.FriendStatus
                };
                _logger.LogInformation("Updating friend from status: {OldStatus} to {NewStatus}", currentFriend.FriendStatus, updatedFriend.FriendStatus);
                // Replace swaps the first element equal to currentFriend, which here is the entry
                // found at index.
                _players = _players.Replace(currentFriend, updatedFriend);
            }
        }

        _logger.LogInformation("New friend count: {FriendsCount}", _players.Count);
        if (_players.Count == 0)
        {
            _logger.LogInformation("Players now empty, closing");
            CloseCommand.Execute();
        }
        else
        {
            _logger.LogInformation("Got players");
            UpdateTitle();
            PlayersListState(_players);
        }

        // Disposes every held subscription, so each RefreshPlayers call handles at most one
        // emitted friend before the stream must be subscribed to again.
        _compositeDisposable.Clear();
    }

    private Task OnNavigateTo(Friend friend)
    {
        // The subscription starts even when the friend is not in the list and no navigation
        // follows.
        RefreshPlayers();
        if (_players.FindIndex(player => player.Id == friend.Id) < 0)
        {
            return Task.CompletedTask;
        }

        _logger.LogInformation("Navigating to profile for {@Friend}", friend);
        return NavigationService.Navigate<FriendsProfileViewModel, Friend>(friend);
    }
}

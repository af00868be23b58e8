/*
 * Drives a friend-search screen by turning typed search text into a stream of FriendsSearchState
 * values that the view observes. Text from OnSearchChanged is throttled: terms shorter than three
 * characters clear the results, and longer ones start a repository search that becomes a list, a
 * feedback state or an error state. Each new term switches away from the previous search's stream.
 * CancelSearch clears the results and pushes a signal into the subject handed to every
 * SearchFriends call. A second subscription, to the repository's refresh stream, patches a changed
 * friend in the last shown results, and both subscriptions share one CompositeDisposable.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ReactiveUI;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Friends
{
    public class FriendsSearchViewModel : BaseViewModel
    {
        private readonly INetworkService _networkService;
        private readonly ILogger<FriendsSearchViewModel> _logger;
        private readonly IFriendsRepository _friendsRepository;

        private readonly CompositeDisposable _compositeDisposable = new();

        /// <summary>
        /// Fed only by OnSearchChanged, with terms already trimmed.
        /// </summary>
        private readonly ISubject<string> _searchUpdates = new Subject<string>();
        /// <summary>
        /// Emitted by CancelSearch and passed into every SearchFriends call.
        /// </summary>
        private readonly ISubject<Unit> _cancelSearch = new Subject<Unit>();

        private readonly MutableObservableData<FriendsSearchState> _friendsSearchState = new();

        /// <summary>
        /// Last non-empty result list, kept so UpdateSearchList can replace entries in place; it
        /// stays null until a search returns at least one friend, and short terms or cancelling do
        /// not clear it.
        /// </summary>
        private List<Friend> _searchResults;

        public ObservableData<FriendsSearchState> FriendsSearchState()
        {
            return _friendsSearchState;
        }

        public IMvxAsyncCommand<Friend> NavigateToCommand { get; }

        public FriendsSearchViewModel(
            ILogger<FriendsSearchViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IFriendsRepository friendsRepository,
            INetworkService networkService
        ) : base(eventService, navigationService)
        {
            _logger = logger;
            _friendsRepository = friendsRepository;
            _networkService = networkService;

            NavigateToCommand = new MvxAsyncCommand<Friend>(OnNavigateTo);

            InitRxSubscriptions();
            RefreshSearchList();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Disposing ends both the search pipeline and the refresh subscription once the view
            // is finishing. A view destroyed without finishing may be rebound to this instance,
            // so they stay active then.
            if (viewFinishing)
            {
                _compositeDisposable.Dispose();
            }

            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// The term must not be null, since Trim is called on it; trimming means "  jo " counts as
        /// two characters and will not trigger a search.
        /// </summary>
        public void OnSearchChanged(string searchTerm)
        {
            _searchUpdates.OnNext(searchTerm.Trim());
        }

        public void CancelSearch()
        {
            _logger.LogInformation("Cancelling search");

            // The empty Success is posted before the cancel signal, so the list clears even if the
            // running search ignores the signal.
            _friendsSearchState.PostValue(
                new FriendsSearchState.Success(Friends: ImmutableList<Friend>.Empty)
            );

            _cancelSearch.OnNext(Unit.Default);
        }

        private void InitRxSubscriptions()
        {
            // Throttle passes a term only after 200 ms without a newer one, so typing "j", "jo",
            // "joh" quickly yields just "joh".
            _searchUpdates
                .Throttle(TimeSpan.FromMilliseconds(200), RxApp.TaskpoolScheduler)
                .Do(input =>
                    {
                        // Short terms clear the list here instead of being dropped silently, so
                        // deleting back to "jo" empties stale results.
                        if (input.Length < 3)
                        {
                            _friendsSearchState.PostValue(
                                new FriendsSearchState.Success(
                                    Friends: ImmutableList<Friend>.Empty
                                )
                            );
                        }
                    }
                )
                .Where(input => input.Length >= 3)
                .Do(_ => _friendsSearchState.PostValue(new FriendsSearchState.Loading(true)))
                .Select(
                    term => { return _friendsRepository.SearchFriends(term, _cancelSearch)
                        .Materialize()
                        .Where(n => n.Kind != NotificationKind.OnCompleted); }
                )
                .Switch()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(n =>
                    {
                        if (n.Kind == NotificationKind.OnError)
                        {
                            ErrorState(n.Exception);
                        }
                        else
                        {
                            FriendsListState(n.Value);
                        }
                    }
                )
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// Posts Loading(false) before the outcome, then either the no-matches feedback for an
        /// empty sequence or a Success carrying the materialised list.
        /// </summary>
        private void FriendsListState(IEnumerable<Friend> results)
        {
            _friendsSearchState.PostValue(new FriendsSearchState.Loading(false));

            var friends = results.ToList();

            if (friends.IsNullOrEmpty())
            {
                _logger.LogInformation("Repository returned no matching friends");

                _friendsSearchState.PostValue(
                    new FriendsSearchState.Feedback(
                        "image_friends_no_matches",
                        Strings.Friends_NoMatches_Title,
                        Strings.Friends_NoMatches_Message
                    )
                );
            }
            else
            {
                _logger.LogInformation("Got matches! Count: {Count}", friends.Count);

                // Cached so a later refresh can patch this same list.
                _searchResults = friends;

                _friendsSearchState.PostValue(new FriendsSearchState.Success(Friends: friends));
            }
        }

        /// <summary>
        /// The feedback is chosen from connectivity at the moment of failure; when online, an error
        /// shows the same no-matches feedback as an empty result.
        /// </summary>
        private void ErrorState(Exception exception)
        {
            _logger.LogError(exception, "Failed searching for friends");

            if (!_networkService.IsInternetAvailable)
            {
                _logger.LogInformation("Showing no internet available");

                _friendsSearchState.PostValue(
                    new FriendsSearchState.Feedback(
                        "image_friends_no_internet",
                        Strings.Friends_NoInternet_Title,
                        Strings.Friends_NoInternet_Message
                    )
                );
            }
            else
            {
                _logger.LogInformation("Showing no matched friends");

                _friendsSearchState.PostValue(
                    new FriendsSearchState.Feedback(
                        "image_friends_no_matches",
                        Strings.Friends_NoMatches_Title,
                        Strings.Friends_NoMatches_Message
                    )
                );
            }
        }

        private Task OnNavigateTo(Friend friend)
        {
            return NavigationService.Navigate<FriendsProfileViewModel, Friend>(friend);
        }

        private void RefreshSearchList()
        {
            _friendsRepository
                .GetRefreshFriendSubject()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(UpdateSearchList)
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// Does nothing until a search has returned results. It replaces the cached friend with the
        /// same Id only when FriendStatus differs, then reposts the whole list: cached Id 7 with
        /// status A plus a refresh of Id 7 with status B gives one replacement and one Success. An
        /// unknown Id or an unchanged status posts nothing.
        /// </summary>
        private void UpdateSearchList(Friend friend)
        {
            _searchResults?.Let(
                it =>
                {
                    var found = it.Find(f => f.Id == friend.Id);

                    if (found == null || friend.FriendStatus == found.FriendStatus)
                    {
                        return;
                    }

                    it[it.IndexOf(found)] = friend;
                    _friendsSearchState.PostValue(new FriendsSearchState.Success(Friends: it));
                }
            );
        }
    }
}

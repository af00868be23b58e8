/*
 * Drives the friends tab by loading all friends from the repository and posting Loading, a
 * sections list or a feedback state into an observable state holder. The first appearance posts
 * Loading, loads, and subscribes to the repository's refresh stream. After that, every refresh
 * signal and every later appearance reloads the list. Tapping a friend opens a profile or, for
 * entries with others, the section that contains them. A search view model sharing the same
 * services is built lazily.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using ReactiveUI;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Friends
{
    public class FriendsViewModel : BaseViewModel
    {
        private readonly INetworkService _networkService;
        private readonly ILogger<FriendsViewModel> _logger;
        private readonly IFriendsRepository _friendsRepository;

        /// <summary>
        /// Collects every GetAllFriends subscription and the refresh subscription.
        /// </summary>
        private readonly CompositeDisposable _compositeDisposable = new();

        /// <summary>
        /// Current screen state; OnNavigateTo reads its Value to find sections.
        /// </summary>
        private readonly MutableObservableData<FriendsState> _friendsState =
            new MutableObservableData<FriendsState>();

        public ObservableData<FriendsState> FriendsStateObservable()
        {
            return _friendsState;
        }

        /// <summary>
        /// Built only on first access; constructing it starts its own search and refresh
        /// subscriptions.
        /// </summary>
        public Lazy<FriendsSearchViewModel> SearchViewModel { get; }

        public IMvxAsyncCommand CloseCommand { get; }

        public IMvxCommand NavigateToCommand { get; }

        public FriendsViewModel(
            ILoggerFactory loggerFactory,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IFriendsRepository friendsRepository,
            INetworkService networkService
        ) : base(eventService, navigationService)
        {
            _logger = loggerFactory.CreateLogger<FriendsViewModel>();
            _friendsRepository = friendsRepository;
            _networkService = networkService;

            // Pops the navigation stack back to its root.
            CloseCommand = new MvxAsyncCommand(
                () => NavigationService.ChangePresentation(new MvxPopToRootPresentationHint())
            );

            NavigateToCommand = new MvxAsyncCommand<Friend>(OnNavigateTo);

            ViewTitle = Strings.FriendsTabTitle;
            SearchViewModel = new Lazy<FriendsSearchViewModel>(
                () =>
                    new FriendsSearchViewModel(
                        logger: loggerFactory.CreateLogger<FriendsSearchViewModel>(),
                        eventService: eventService,
                        navigationService: navigationService,
                        friendsRepository: friendsRepository,
                        networkService: networkService
                    )
            );
        }

        /// <summary>
        /// Reloads on every appearance, so the first display runs two loads: one from
        /// ViewAppearingInitially and one here.
        /// </summary>
        public override void ViewAppeared()
        {
            InitialState();

            base.ViewAppeared();
        }

        protected override void ViewAppearingInitially()
        {
            _friendsState.PostValue(new FriendsState.Loading(true));

            InitialState();
            RefreshFriends();

            base.ViewAppearingInitially();
        }

        /// <summary>
        /// Resolves a view model through the navigation service, which is separate from the
        /// SearchViewModel instance.
        /// </summary>
        public void OnSearchCardClicked()
        {
            NavigationService.Navigate<FriendsSearchViewModel>();
        }

        public void RestoreFriendsState()
        {
            _friendsState.RestoreLastData();
        }

        private void InitialState()
        {
            _friendsState.PostValue(new FriendsState.Loading(true));

            // Fetching runs on the task pool and results are handled on the main thread; success
            // goes to FriendListState and failure to ErrorState. Each call adds another
            // subscription to _compositeDisposable.
            _friendsRepository
                .GetAllFriends(default)
                .SubscribeOn(RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(FriendListState, ErrorState)
                .DisposeWith(_compositeDisposable);
        }

        private void SignedInState()
        {
            var feedback = new FriendsState.FeedbackState(
                Illustration: "image_friends_empty",
                Title: Strings.Friends_SignedIn_Title,
                Message: Strings.Friends_SignedIn_Message
            );

            _friendsState.PostValue(feedback);
        }

        /// <summary>
        /// When online, an error shows the same empty signed-in feedback as an empty friend list;
        /// offline it shows the no-internet feedback.
        /// </summary>
        private void ErrorState(Exception exception)
        {
            _logger.LogError(exception, "Failed getting friends");

            FriendsState.FeedbackState feedback;

            if (!_networkService.IsInternetAvailable)
            {
                _logger.LogInformation("Showing no internet available");

                feedback = new FriendsState.FeedbackState(
                    Illustration: "image_friends_no_internet",
                    Title: Strings.Friends_NoInternet_Title,
                    Message: Strings.Friends_NoInternet_Message
                );
            }
            else
            {
                _logger.LogInformation("Showing empty friends");

                feedback = new FriendsState.FeedbackState(
                    Illustration: "image_friends_empty",
                    Title: Strings.Friends_SignedIn_Title,
                    Message: Strings.Friends_SignedIn_Message
                );
            }

            _friendsState.PostValue(feedback);
        }

        /// <summary>
        /// Loading(false) is posted first, then a null or empty section array becomes the signed-in
        /// empty feedback and anything else a sections list.
        /// </summary>
        private void FriendListState(FriendsSection[] friendsSections)
        {
            _friendsState.PostValue(new FriendsState.Loading(false));

            if (friendsSections.IsNullOrEmpty())
            {
                _logger.LogInformation("No friends, showing empty signed in state");

                SignedInState();
            }
            else
            {
                _logger.LogInformation("Got friends, showing sections");

                _friendsState.PostValue(
                    new FriendsState.FriendsListState(
                        friendsSections,
                        ToolbarText: null
                    )
                );
            }
        }

        /// <summary>
        /// Each refresh signal reruns the full InitialState, reposting Loading(true) and fetching
        /// all friends again.
        /// </summary>
        private void RefreshFriends()
        {
            _friendsRepository
                .GetRefreshFriendSubject()
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(_ => InitialState())
                .DisposeWith(_compositeDisposable);
        }

        /// <summary>
        /// A friend without others opens their profile directly. Otherwise the friend's section is
        /// looked up in the current state; if that state isn't a sections list or no section
        /// contains the friend, the tap does nothing.
        /// </summary>
        private Task OnNavigateTo(Friend friend)
        {
            if (!friend.HasOthers)
            {
                _logger.LogInformation("Showing profile for {@Friend}", friend);
                return NavigationService.Navigate<FriendsProfileViewModel, Friend>(friend);
            }

            // Takes the first section whose Friends contains this friend, using Friend's equality.
            var section = (_friendsState.Value as FriendsState.FriendsListState)
                ?.FriendsSections
                .FirstOrDefault(section => section.Friends.Contains(friend));

            if (section == null)
            {
                return Task.CompletedTask;
            }

            _logger.LogInformation("Showing section {@Section}", section);

            return NavigationService.Navigate<PlayersDetailedViewModel, FriendsSection>(section);
        }
    }
}

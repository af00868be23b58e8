using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using System.Reactive.Disposables;
using ReactiveUI;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Friends;
using SyvaTro.DrivingRangeApp.Models.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

namespace SyvaTro.DrivingRangeApp.ViewModels.Friends
{
    public class FriendsProfileViewModel : BaseViewModel<Friend>
    {
        private readonly CompositeDisposable _compositeDisposable = new();
        private readonly INetworkService _networkService;
        private readonly ILogger<FriendsProfileViewModel> _logger;
        private readonly IFriendsRepository _friendsRepository;
        private MutableObservableData<FriendsProfileState> _friendsProfileState;
        private Friend _friend;
        private FriendsStatus _currentFriendStatus;
        private string _htmlSourceTerms;

        public ObservableData<FriendsProfileState> FriendProfileStateObservable() => _friendsProfileState;

        public MvxCommand ShowTermsAndConditions { get; }
        public MvxCommand AddFriendCommand { get; }
        public MvxCommand AcceptFriendCommand { get; }
        public MvxCommand RejectFriendCommand { get; }
        public MvxCommand CancelFriendCommand { get; }

        public FriendsProfileViewModel(
            ILogger<FriendsProfileViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IFriendsRepository friendsRepository,
            INetworkService networkService)
            : base(eventService, navigationService)
        {
            _logger = logger;
            _friendsRepository = friendsRepository;
            _networkService = networkService;

            ShowTermsAndConditions = new MvxCommand(NavigateToTermsAndConditions);
            AddFriendCommand = new MvxCommand(OnFriendAdded);
            AcceptFriendCommand = new MvxCommand(OnFriendAccepted);
            RejectFriendCommand = new MvxCommand(OnFriendRejected);
            CancelFriendCommand = new MvxCommand(OnFriendCancelled);
        }

        public override void ViewDisappeared()
        {
            // Runs before the base call, so the repository learns of a status change made on this
            // screen as the view goes away.
            RefreshFriend();
            base.ViewDisappeared();
        }

        public override void Prepare(Friend parameter)
        {
            // With a null parameter, _friend and the state stay null. The commands then do nothing
            // and FriendProfileStateObservable returns null.
            parameter?.Let(it =>
            {
                _friend = it;
                _currentFriendStatus = it.FriendStatus;
                _friendsProfileState = new MutableObservableData<FriendsProfileState>(GetFriendProfileState(it));
            });
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Subscriptions are released only when the view is finishing. A view destroyed without
            // finishing, for example for recreation, keeps them alive.
            if (viewFinishing) 
            {
                _compositeDisposable.Clear();
                _compositeDisposable.Dispose();
            }

            base.ViewDestroy(viewFinishing);
        }

        protected override void Dispose(bool disposing)
        {
            // This also runs after ViewDestroy has already disposed the set. The Clear and Dispose
            // calls here are the same as there.
            if (disposing)
            {
                _compositeDisposable.Clear();
                _compositeDisposable.Dispose();
            }

            base.Dispose(disposing);
        }

        public override Task Initialize()
        {
            // Not awaited, so Initialize completes without waiting for the terms. Until the load
            // finishes, the terms page receives whatever _htmlSourceTerms holds, which may be
            // null.
            Task.Run(LoadHtml);
            return base.Initialize();
        }

        private void RefreshFriend()
        {
            _friend?.Let(it =>
            {
                // The repository is refreshed only when the status differs from the one received
                // in Prepare, so just viewing a profile causes no refresh.
                if (_currentFriendStatus != it.FriendStatus)
                    _friendsRepository.RefreshFriend(it);
            });
        }

        private async Task LoadHtml()
        {
            _logger.LogInformation("Loading Terms and Conditions");
            var termsAndConditions =
                await HttpClientHelper
                    .GetListAsync<TermsAndConditions>("https://terms.example/api/properties/GetTermsAndConditions", 10);
            // A null result keeps any earlier HTML rather than clearing it.
            if (termsAndConditions != null)
            {
                _htmlSourceTerms = termsAndConditions.Value;
            }
        }

        private void NavigateToTermsAndConditions() => NavigationService.Navigate<TermsAndConditionsDetailsViewModel, TermsAndConditionsDetailsParameter>(
            new TermsAndConditionsDetailsParameter { Page = TermsAndConditionsDetailsParameterPage.TermsAndConditions, HtmlSource = _htmlSourceTerms });

        private void OnFriendAdded()
        {
            // Loading is posted before the null check on _friend, but _friendsProfileState is only
            // created when Prepare had a friend.
            _friendsProfileState?.PostValue(new FriendsProfileState.Loading(true));

            _friend?.Let(it =>
            {
                _logger.LogInformation("Added friend {@Friend}", it);
                // The add request runs on the task pool and delivers its result on the main
                // thread, where the state is posted.
                _friendsRepository.AddFriend(it.Id, default)
                    .SubscribeOn(RxApp.TaskpoolScheduler)
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(friendship =>
                    {
                        _logger.LogInformation("Got friendship with Id: {FriendshipId} Status: {FriendshipStatus}", friendship.Id, friendship.Status);
                        _friendsProfileState?.PostValue(new FriendsProfileState.Loading(false));
                        // A Declined result from adding is shown as Pending, so the screen shows
                        // "request sent" and the Cancel button instead of the Add text again.
                        _friend = _friend with { FriendshipId = friendship.Id, FriendStatus = friendship.Status == FriendsStatus.Declined ? FriendsStatus.Pending : friendship.Status };
                        _friendsProfileState?.PostValue(GetFriendProfileState(_friend));
                    }, ex =>
                    {
                        _logger.LogWarning(ex, "Failed to add friend");
                        _friendsProfileState?.PostValue(new FriendsProfileState.Loading(false));
                        // No connection gives the network message. Any other failure gives the
                        // generic error.
                        ShowBanner(!_networkService.IsInternetAvailable ?  Strings.NoInternetConnectionMessage : Strings.ErrorHandlingServiceUnknownError);
                    }).DisposeWith(_compositeDisposable);
            });
        }

        private void OnFriendAccepted() => OnFriendshipRequested(Api.Range.Gql.Queries.Friends.FriendshipRequestType.Accept);

        private void OnFriendRejected() => OnFriendshipRequested(Api.Range.Gql.Queries.Friends.FriendshipRequestType.Decline);

        private void OnFriendCancelled() => OnFriendshipRequested(Api.Range.Gql.Queries.Friends.FriendshipRequestType.Cancel);

        private void OnFriendshipRequested(Api.Range.Gql.Queries.Friends.FriendshipRequestType friendshipRequestType)
        {
            _friend?.Let(it =>
            {
                // Accept, reject and cancel act on an existing friendship, so without a
                // FriendshipId nothing is sent and no loading state is posted.
                if (it.FriendshipId == null)
                    return;

                _friendsProfileState?.PostValue(new FriendsProfileState.Loading(true));

                _logger.LogInformation("Requesting friendship for FriendshipId: {FriendshipId}", it.FriendshipId);
                // Unlike adding, no schedulers are set, so the callbacks run wherever the
                // repository's observable emits.
                _friendsRepository.RequestFriendship(it.FriendshipId, friendshipRequestType, default).Subscribe(friendStatus =>
                {
                    _friendsProfileState?.PostValue(new FriendsProfileState.Loading(false));
                    _logger.LogInformation("Friendship requested, status {FriendStatus}, FriendshipId: {FriendshipId}", friendStatus, it.FriendshipId);
                    // Only the status changes here. The FriendshipId set when the friend was added
                    // is kept for later requests.
                    _friend = _friend with {FriendStatus = friendStatus};
                    _friendsProfileState?.PostValue(GetFriendProfileState(_friend));
                }, ex =>
                {
                    _friendsProfileState?.PostValue(new FriendsProfileState.Loading(false));
                    _logger.LogError(ex, "Failed to request friendship");
                    ShowBanner(!_networkService.IsInternetAvailable ? Strings.NoInternetConnectionMessage : Strings.ErrorHandlingServiceUnknownError);
                }).DisposeWith(_compositeDisposable);
            });
        }

        /// <summary>
        /// Every status maps to a description, a positive label, a nullable negative label and the
        /// fixed terms consent text.
        /// </summary>
        private FriendsProfileState GetFriendProfileState(Friend friend) => new FriendsProfileState.ProfileState(friend,
            GetDescription(friend.FriendStatus, friend.Title),
            GetPositiveButtonText(friend.FriendStatus),
            GetNegativeButtonText(friend.FriendStatus), Strings.Friends_TermsConsent);
    
        private string GetDescription(FriendsStatus friendStatus, string name) =>
            friendStatus switch
            {
                FriendsStatus.Friend => Strings.Friends_Profile_Description.TranslateFormat("name", name),
                FriendsStatus.Pending => Strings.Friends_RequestSent,
                _ => Strings.Friends_Add_Description
            };

        /// <summary>
        /// Only Rejected shows Accept. Every other status, including Friend and Pending, shows Add.
        /// </summary>
        private string GetPositiveButtonText(FriendsStatus friendStatus) =>
            friendStatus == FriendsStatus.Rejected 
                ? Strings.Friends_Accept 
                : Strings.Friends_Add;
        
        /// <summary>
        /// A null label means no negative action for Friend and any other status that is neither
        /// Pending nor Rejected.
        /// </summary>
        private string GetNegativeButtonText(FriendsStatus friendStatus) =>
            friendStatus switch
            {
                FriendsStatus.Pending => Strings.Friends_Cancel,
                FriendsStatus.Rejected => Strings.Friends_Decline,
                _ => null
            };
    }
}

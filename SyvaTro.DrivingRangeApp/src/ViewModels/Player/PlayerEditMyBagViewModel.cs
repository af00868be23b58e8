/*
 * Lets the player choose which clubs are in their bag, capped at fourteen, from a default ordered
 * club list that includes header rows, and saves only what changed. Initialize loads the current
 * bag first, because ViewAppearingInitially reads it to pre-select clubs and to choose between
 * edit-bag and create-bag texts. All view updates go through _stateObservable: the club list,
 * titles, the selected count and the action button state. ClubSelectedCommand toggles clubs, and
 * ActionCommand saves the difference from the initial selection. After saving, it either continues
 * to TargetLineSelectionViewModel or navigates back.
 */
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Comparers;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using PlatformType = SyvaTro.DrivingRangeApp.Services.Platform;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player
{
    public class PlayerEditMyBagViewModel : BaseActivityFlowViewModel
    {
        /// <summary>
        /// Limit checked by CanSelectClub and inserted into the title of the limit alert.
        /// </summary>
        private const int MaxClubCount = 14;

        private readonly IUserInteraction _userInteraction;
        private readonly IBagRepository _bagRepository;
        private readonly IClubSortingService _clubSortingService;
        private readonly INetworkService _networkService;
        private readonly IProgressHudService _hudService;
        private readonly ISelectedClubsRepository _selectedClubsRepository;
        private readonly IPlatformHelperService _platformHelperService;
        
        /// <summary>
        /// Bag as last loaded from the repository, reloaded after every save; retirements look up
        /// club ids here.
        /// </summary>
        private List<BagClubModel> _bagClubs;
        /// <summary>
        /// Complete displayed list, header rows included; null until the view first appears.
        /// </summary>
        private List<BagClubModel> _clubModels;
        /// <summary>
        /// Selection at load time or at the last save; HasNewChanges diffs against it, and it
        /// starts empty so that diff works before the view appears.
        /// </summary>
        private List<BagClubModel> _initialSelectedClubItems;
        private bool _fromRoot;
        /// <summary>
        /// Chooses between edit texts and create texts for the title, subtitle and button.
        /// </summary>
        private bool _isEditingBag;
        private readonly MutableObservableData<ClubSelectionState> _stateObservable = new MutableObservableData<ClubSelectionState>(new ClubSelectionState.NumberOfClubsState(1));
        
        private string Title => _isEditingBag
            ? Strings.EditMyBag_Title.ToUpper()
            : Strings.OnBoarding_MyBag_Title.ToUpper();
            
        private string Subtitle => _isEditingBag
            ? Strings.EditMyBag_SubTitle
            : Strings.OnBoarding_MyBag_Subtitle;
            
        private string ButtonLoadingText => _isEditingBag
            ? Strings.EditMyBag_UpdatingBag.ToUpper()
            : Strings.ClubSelection_CreatingBag.ToUpper();
            
        private string ButtonDoneText => _isEditingBag
            ? Strings.EditMyBag_BagUpdated.ToUpper()
            : Strings.ClubSelection_BagCreated.ToUpper();
            
        private string ButtonText => _isEditingBag
            ? Strings.EditMyBag_UpdateBag.ToUpper()
            : Strings.Continue;

        /// <summary>
        /// Re-evaluated on every access, so it always reflects the current flags; empty while
        /// _clubModels is null.
        /// </summary>
        private IEnumerable<BagClubModel> SelectedClubs => _clubModels?.Where(cm => cm.IsSelected) ?? Enumerable.Empty<BagClubModel>();

        /// <summary>
        /// Compares the two sets in both directions, so order does not matter. Example: initial
        /// {A,B} with current {B,C} gives true, since A was removed and C added; current {B,A}
        /// gives false.
        /// </summary>
        private bool HasNewChanges => _initialSelectedClubItems.Except(SelectedClubs).Any() || SelectedClubs.Except(_initialSelectedClubItems).Any();

        public ObservableData<ClubSelectionState> StateObservable => _stateObservable;
        public MvxAsyncCommand BackButtonCommand { get; }
        public IMvxAsyncCommand ActionCommand { get; }
        public IMvxCommand<BagClubModel> ClubSelectedCommand { get; }

        public PlayerEditMyBagViewModel(IQuavitoEventService eventService,
                                        IMvxNavigationService navigationService,
                                        INavigationFlowService navigationFlowService,
                                        IUserInteraction userInteraction,
                                        IBagRepository bagRepository,
                                        IClubSortingService clubSortingService,
                                        INetworkService networkService,
                                        IProgressHudService hudService,
                                        ISelectedClubsRepository selectedClubsRepository,
                                        IPlatformHelperService platformHelperService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _userInteraction = userInteraction;
            _bagRepository = bagRepository;
            _clubSortingService = clubSortingService;
            _networkService = networkService;
            _hudService = hudService;
            _selectedClubsRepository = selectedClubsRepository;
            _platformHelperService = platformHelperService;
            
            // Each instance starts with an empty shared selection, which is written again only in
            // DoActionCommand before moving to target line selection.
            _selectedClubsRepository.ClearSelectedClubModels();
            
            _initialSelectedClubItems = new List<BagClubModel>();
            // CanDoAction is the can-execute check, and it raises the no-internet alert itself
            // whenever it is evaluated offline with pending changes.
            ActionCommand = new MvxAsyncCommand(DoActionCommand, CanDoAction);
            BackButtonCommand = new MvxAsyncCommand(NavigateBack);
            ClubSelectedCommand = new MvxCommand<BagClubModel>(OnClubSelectedCommand, CanSelectClub);
        }
        
        public override async Task Initialize()
        {
            // Must finish before ViewAppearingInitially, which reads _bagClubs.
            _bagClubs = await _bagRepository.GetCurrentBag(false);
        }
        
        public override void Prepare(ActivityOnboardingParameters parameter)
        {
            base.Prepare(parameter);
            // A null parameter makes the whole chain null, so FinishCurrentActivityOnPop is then
            // true, as it is when no next view model is set.
            FinishCurrentActivityOnPop = parameter?.FindMyDistanceParameters.NextFindMyDistanceViewModel is null;
            _fromRoot = parameter?.FromRoot ?? false;
        }

        protected override void ViewAppearingInitially()
        {
            _hudService.Show(Strings.LoadingView_LoadingText);
            _clubModels = _clubSortingService.GetOrderedDefaultClubList(true, false, true);
            // Header rows are left out, so they never get a selection flag from the bag.
            InitializeSelectedClubs(_clubModels.Where(c => !c.IsHeaderItem).ToList());
            
            _stateObservable.PostValue(new ClubSelectionState.ClubsState(_clubModels));
            _stateObservable.PostValue(new ClubSelectionState(Title, Subtitle));
            // Count is taken after InitializeSelectedClubs has set the flags.
            _stateObservable.PostValue(new ClubSelectionState.NumberOfClubsState(_clubModels.Count(c => c.IsSelected)));
            _hudService.Dismiss();
            
            base.ViewAppearingInitially();
        }

        public override void ViewAppearing()
        {
            // Runs on every appearance, such as a return from the next screen, so the button
            // reflects the current changes.
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(ButtonText, HasNewChanges));
            base.ViewAppearing();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // Only when not opened from the root is the repository bag refreshed on leaving.
            if (!_fromRoot)
            {
                _bagRepository.RefreshBag();
            }
        }

        private void InitializeSelectedClubs(List<BagClubModel> clubModels)
        {
            _initialSelectedClubItems = _selectedClubsRepository.GetSelectedClubs(clubModels, _bagClubs);
            // Editing means the bag holds at least one club whose type is not "Putter". A bag of
            // only putters, or entries with a null BagClub, counts as creating a new bag.
            _isEditingBag = _bagClubs?.Count > 0 && _bagClubs.Any(clubItem => clubItem.BagClub?.Type.Equals("Putter") == false);
            UpdateClubModels(clubModels);
        }

        private void UpdateClubModels(List<BagClubModel> clubModels)
        {
            clubModels?.ForEach(clubModel =>
            {
                // Matches with PracticeClubBagModelEqualityComparer rather than default equality,
                // so a club is flagged when any initial item matches it under that comparer.
                clubModel.IsSelected = _initialSelectedClubItems.Contains(clubModel, new PracticeClubBagModelEqualityComparer());
            });
        }
        
        private async Task DoActionCommand()
        {
            await ProcessChanges();
            // With a next find-my-distance step set, the flow continues forward; otherwise the
            // screen just closes.
            if (OnboardingParameters?.FindMyDistanceParameters.NextFindMyDistanceViewModel != null)
            {
                if (!_isEditingBag)
                {
                    // The bag-created alert appears only when a bag is being created, not edited.
                    await ShowBagCreatedAlert();
                }
                
                // Selection is stored for the next screens, and the next target is rewritten
                // before navigating with the same parameters.
                _selectedClubsRepository.SetSelectedClubs(SelectedClubs.ToList());
                OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel =
                    typeof(TargetLineSelectionViewModel);
                await NavigationService.Navigate<TargetLineSelectionViewModel, ActivityOnboardingParameters>(OnboardingParameters);
            }
            else
            {
                await NavigateBack();
            }
        }

        private bool CanDoAction()
        {
            // Without onboarding parameters the action stays disabled.
            if (OnboardingParameters is null)
            {
                return false;
            }
            
            if (!HasNewChanges)
            {
                return false;
            }
            
            // Network is checked last, so the offline alert appears only when there is something
            // to save.
            if (_networkService.IsInternetAvailable)
            {
                return true;
            }
            
            _userInteraction.Alert(
                Strings.NoInternetConnectionMessage, 
                null, 
                Strings.NoInternetConnectionTitle,
                Strings.OK,
                false);
            
            return false;
        }

        private async Task ProcessChanges()
        {
            // Guard for the case where the command runs with nothing to save.
            if (!HasNewChanges)
            {
                return;
            }

            // The third argument marks the loading state while the save runs.
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(ButtonLoadingText, HasNewChanges, true));
            await UpdateBagClubs();
            // Snapshot taken before reloading the bag, so HasNewChanges becomes false and the
            // button goes back to disabled.
            _initialSelectedClubItems = SelectedClubs.ToList();
            _bagClubs = await _bagRepository.GetCurrentBag(false);
            
            // Shows the done text, holds it for one second, then posts the plain done state.
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(ButtonDoneText, HasNewChanges, false));
            await Task.Delay(TimeSpan.FromSeconds(1));
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(ButtonDoneText, HasNewChanges));
        }

        private async Task UpdateBagClubs()
        {
            // Clubs that were in the bag at load time or at the last save but are now deselected;
            // both sides come from the same model instances, so Contains works here without a
            // comparer.
            var clubsToRetire = _initialSelectedClubItems.Where(ci => !SelectedClubs.Contains(ci))
                .Select(ci => ci.BagClub).ToArray();
            // Newly selected clubs; their BagClub values are sent to the repository as they are.
            var clubsToAdd = SelectedClubs.Where(ci => !_initialSelectedClubItems.Contains(ci))
                .Select(ci => ci.BagClub).ToArray();
            
            if (clubsToAdd.Any())
            {
                // ConfigureAwait(false) applies only to the rest of this method; ProcessChanges
                // awaits it normally.
                await _bagRepository.AddClubsToBag(clubsToAdd).ConfigureAwait(false);
            }

            if (clubsToRetire.Any())
            {
                // Retired clubs are matched to bag entries by club head type, and the copies carry
                // the stored ids with IsRetired set. Example: deselecting a club retires every bag
                // entry whose head type equals that club's. The query is deferred until UpdateClub
                // enumerates it.
                var bagClubModels = _bagClubs?.Where(bc => clubsToRetire.Any(ctr => ctr.Data.ClubHead.Type.Equals(bc.BagClub?.Data.ClubHead.Type)))
                    .Select(bc => new MyBagClub
                    {
                        Id = bc.BagClub?.Id,
                        DisplayName = bc.BagClub?.DisplayName,
                        Type = bc.BagClub?.Data.ClubHead.Type,
                        Data = bc.BagClub?.Data,
                        IsRetired = true,
                        PlayerId = bc.BagClub?.PlayerId
                    });

                await _bagRepository.UpdateClub(bagClubModels).ConfigureAwait(false);
            }
        }

        private void OnClubSelectedCommand(BagClubModel clubBagModel)
        {
            // Header rows are ignored in case the command runs without its can-execute check.
            if (clubBagModel.IsHeaderItem)
            {
                return;
            }
            
            clubBagModel.IsSelected = !clubBagModel.IsSelected;
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(ButtonText, HasNewChanges));
            // Count is posted after the button state, both from the same toggled flags.
            _stateObservable.PostValue(new ClubSelectionState.NumberOfClubsState(SelectedClubs.Count()));
        }

        private bool CanSelectClub(BagClubModel clubBagModel)
        {
            if (clubBagModel.IsHeaderItem || !clubBagModel.IsEnabled)
            {
                return false;
            }

            // Deselecting is always allowed; selecting is allowed only below the cap. Example:
            // with 14 clubs selected, tapping an unselected club shows the alert and returns
            // false.
            if (clubBagModel.IsSelected || SelectedClubs.Count() < MaxClubCount)
            {
                return true;
            }
            
            ShowMaxClubCountAlert();
            // Keeps the rejected club unselected.
            clubBagModel.IsSelected = false;
            return false;
        }

        private Task NavigateBack()
        {
            // Opened from the root, the whole stack pops back; otherwise only this view closes.
            return _fromRoot
                ? NavigationService.ChangePresentation(new MvxPopToRootPresentationHint())
                : NavigationService.Close(this);
        }

        private async Task ShowBagCreatedAlert()
        {
            // iOS tablets get their own title and text; every other platform gets the default
            // pair.
            var isIosIpad = _platformHelperService.IsTablet && _platformHelperService.Platform == PlatformType.IOS;
            var titleMessage = isIosIpad ? Strings.FindMyDistanceCreateBagIpadTitle : Strings.FindMyDistanceCreateBagTitle;
            var message = isIosIpad ? Strings.FindMyDistanceCreateBagIpadText : Strings.FindMyDistanceCreateBagText;

            await _userInteraction.AlertAsync(message, titleMessage, Strings.Continue, false);
        }

        private void ShowMaxClubCountAlert()
        {
            _userInteraction.Alert(
                Strings.SelectClubsFromBag_MaxClubCount_AlertMessage,
                null,
                Strings.SelectClubsFromBag_MaxClubCount_AlertTitle.TranslateFormat(
                    "maxClubCount", MaxClubCount.ToString()),
                Strings.GotItText,
                false);
        }
    }
}

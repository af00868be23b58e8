/*
 * Lets the player pick which clubs from the current bag take part in the find-my-distance
 * activity. Initialize loads the bag and orders it into BagClubModel items. The view receives
 * title, club list and button states through one observable stream, and each tap toggles a club
 * and posts the Continue button's enabled state again. Continuing stores the selected clubs in the
 * selected-clubs repository and moves on to TargetLineSelectionViewModel, while a second command
 * leads to DistanceTypeViewModel. Both commands record their target in the shared onboarding
 * parameters before navigating.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Bays;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    public class SelectClubsFromBagViewModel
        : BaseActivityFlowViewModel
    {
        /// <summary>
        /// Values of the base ClubSelectionState and of its nested ClubsState and ButtonState types
        /// all go through this one stream.
        /// </summary>
        private readonly MutableObservableData<ClubSelectionState> _stateObservable = new();

        private readonly IClubSortingService            _clubSortingService;
        private readonly IBagRepository                 _bagRepository;
        private readonly ISelectedClubsRepository       _selectedClubsRepository;

        public IMvxAsyncCommand ActionCommand            { get; }
        public IMvxAsyncCommand ChangeDistanceTypeCommand { get; }

        public IMvxCommand<BagClubModel> ClubSelectedCommand { get; }

        private List<BagClubModel> _clubModels = new();

        /// <summary>
        /// True when at least one model is selected. For example, with three clubs and none
        /// selected the filter is empty and the button is disabled; toggling one club on enables
        /// it.
        /// </summary>
        private bool IsActionButtonEnabled => !_clubModels.Where(c => c.IsSelected).IsNullOrEmpty();

        public ObservableData<ClubSelectionState> StateObservable => _stateObservable;

        public SelectClubsFromBagViewModel(IQuavitoEventService eventService,
                                           IMvxNavigationService navigationService,
                                           INavigationFlowService navigationFlowService,
                                           IBagRepository bagRepository,
                                           ISettingsService settingsService,
                                           IClubSortingService clubSortingService,
                                           ISelectedClubsRepository selectedClubsRepository ) : base(eventService, navigationService, navigationFlowService)
        {
            _bagRepository      = bagRepository;
            _clubSortingService = clubSortingService;
            _selectedClubsRepository = selectedClubsRepository;
            // Any selection left from an earlier pass is cleared as soon as this screen is
            // created.
            _selectedClubsRepository.ClearSelectedClubModels();

            // The distance-type flags are reset on each creation, to false for wedges and irons
            // and to true for woods, hybrids and driver. DistanceTypeViewModel is reached from
            // here through ChangeDistanceTypeCommand.
            settingsService.WedgesAndIronsUseTotal = false;
            settingsService.WoodsHybridDriverUseTotal = true;
            
            ActionCommand = new MvxAsyncCommand(DoActionCommand);
            ChangeDistanceTypeCommand = new MvxAsyncCommand(DoChangeDistanceTypeCommand);
            // CanSelectClub is the command's can-execute check, so header rows and disabled clubs
            // are rejected before OnClubSelectedCommand runs whenever the binding honours it.
            ClubSelectedCommand = new MvxCommand<BagClubModel>(OnClubSelectedCommand, CanSelectClub);
        }

        protected override void ViewAppearingInitially()
        {
            // The title is posted first, then the club list. ClubsState receives whichever list
            // _clubModels holds at this moment, and Initialize replaces that list instead of
            // filling it.
            _stateObservable.PostValue(new ClubSelectionState(Strings.SelectClubsFromBag_UserHasBag_Title, string.Empty));
            _stateObservable.PostValue(new ClubSelectionState.ClubsState(_clubModels, null, null));

            base.ViewAppearingInitially();
        }

        protected override Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }

        public override void ViewAppearing()
        {
            // The button state is posted again on every appearance, so returning from a later
            // screen shows it for the current selection.
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(Strings.Continue, IsActionButtonEnabled, null, null, null));

            base.ViewAppearing();
        }

        public override async Task Initialize()
        {
            var bag = await _bagRepository.GetCurrentBag();

            _clubModels = _clubSortingService.GetOrderedClubItemsFromBag(bag, true);

            await base.Initialize();
        }

        private async Task DoChangeDistanceTypeCommand()
        {
            // Without onboarding parameters there is nowhere to record the next step, so the
            // command does nothing.
            if (OnboardingParameters == null) return;

            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(DistanceTypeViewModel);

            await NavigationService.Navigate<DistanceTypeViewModel, ActivityOnboardingParameters>(OnboardingParameters);
        }

        private async Task DoActionCommand()
        {
            if (OnboardingParameters == null) { return; }

            // This repeats the button rule, so an empty selection is not stored even if the
            // command runs while the button is disabled.
            if (!IsActionButtonEnabled) { return; }

            // ToList copies the selected models into a new list at this moment. Later toggles
            // change the models themselves but not which models are in the list.
            _selectedClubsRepository.SetSelectedClubs(_clubModels.Where(c => c.IsSelected).ToList());

            OnboardingParameters.FindMyDistanceParameters.NextFindMyDistanceViewModel = typeof(TargetLineSelectionViewModel);

            await NavigationService.Navigate<TargetLineSelectionViewModel, ActivityOnboardingParameters>(OnboardingParameters);
        }

        private void OnClubSelectedCommand(BagClubModel clubBagModel)
        {
            // Header rows never toggle. For a club, each tap flips IsSelected and posts the button
            // state again. For example, tapping the only selected club twice first disables the
            // button, then enables it.
            if (clubBagModel.IsHeaderItem) return;

            clubBagModel.IsSelected = !clubBagModel.IsSelected;

            _stateObservable.PostValue(new ClubSelectionState.ButtonState(Strings.Continue, IsActionButtonEnabled, null, null, null));
        }

        private bool CanSelectClub(BagClubModel clubBagModel)
        {
            return !clubBagModel.IsHeaderItem && clubBagModel.IsEnabled;
        }
    }
}

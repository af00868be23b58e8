/*
 * Drives the onboarding screen where the user picks the clubs in their bag. Initialize loads the
 * club list from the sorting service. Every change reaches the view as ClubSelectionState values
 * posted to one observable: texts, clubs and a count on first appearance, the button state on each
 * appearance, and the count and button state after each tap. Taps toggle a club's IsSelected flag
 * in place, limited to 14 selected clubs. The action passes the selected BagClub objects on to
 * profile creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.Events.TermsAndConditions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding
{
    public class SelectClubsOnboardingViewModel : BaseActivityFlowViewModel
    {
        private readonly IUserInteraction _userInteraction;
        private readonly IClubSortingService _clubSortingService;
        /// <summary>
        /// All screen updates go through this observable as a sequence of separate
        /// ClubSelectionState values.
        /// </summary>
        private readonly MutableObservableData<ClubSelectionState> _stateObservable = new MutableObservableData<ClubSelectionState>();
        private List<BagClubModel> _clubModels;

        public SelectClubsOnboardingViewModel(IQuavitoEventService eventService, MvvmCross.Navigation.IMvxNavigationService navigationService, INavigationFlowService navigationFlowService, IUserInteraction userInteraction, IClubSortingService clubSortingService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _userInteraction = userInteraction;
            _clubSortingService = clubSortingService;

            // Starts empty so SelectedClubs and the button check work before Initialize replaces
            // the list.
            _clubModels = new List<BagClubModel>();

            ActionCommand = new MvxAsyncCommand(DoActionCommand);
            BackButtonCommand = new MvxAsyncCommand(DoBackButtonCommand);
            ClubSelectedCommand = new MvxCommand<BagClubModel>(OnClubSelectedCommand, CanSelectClub);
        }

        private IEnumerable<BagClubModel> SelectedClubs => _clubModels.Where(cm => cm.IsSelected);

        /// <summary>
        /// True only when at least one selected club has a type other than "Putter"; selecting
        /// nothing, or only a putter, leaves the button disabled.
        /// </summary>
        private bool IsActionButtonEnabled =>
            !SelectedClubs.IsNullOrEmpty() &&
            SelectedClubs.Any(clubItem => !clubItem.BagClub.Type.Equals("Putter"));

        public override bool ShowDemoButtons => false;

        public ObservableData<ClubSelectionState> StateObservable => _stateObservable;

        public MvxAsyncCommand BackButtonCommand { get; }

        public IMvxAsyncCommand ActionCommand { get; }

        public IMvxCommand<BagClubModel> ClubSelectedCommand { get; }

        public override async Task Initialize()
        {
            _clubModels = _clubSortingService.GetOrderedDefaultClubList(true);

            await base.Initialize();
        }

        protected override void ViewAppearingInitially()
        {
            _stateObservable.PostValue(new ClubSelectionState(
                Strings.OnBoarding_MyBag_Title,
                Strings.OnBoarding_MyBag_Subtitle));
            _stateObservable.PostValue(new ClubSelectionState.ClubsState(_clubModels));
            _stateObservable.PostValue(new ClubSelectionState.NumberOfClubsState(1));

            base.ViewAppearingInitially();
        }

        public override void ViewAppearing()
        {
            // Recomputed on every appearance, not just the first, so the button matches the
            // current selection when the user returns to this screen.
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(
                Strings.OnBoarding_CreateMyBag.ToUpper(),
                IsActionButtonEnabled));

            base.ViewAppearing();
        }

        private void OnClubSelectedCommand(BagClubModel clubBagModel)
        {
            if (clubBagModel.IsHeaderItem)
                return;

            // Toggles the model in place, then reports the new count and button state; with 3
            // clubs selected, selecting one more posts a count of 4.
            clubBagModel.IsSelected = !clubBagModel.IsSelected;
            _stateObservable.PostValue(
                new ClubSelectionState.NumberOfClubsState(SelectedClubs.Count()));
            _stateObservable.PostValue(new ClubSelectionState.ButtonState(
                Strings.OnBoarding_CreateMyBag.ToUpper(),
                IsActionButtonEnabled));
        }

        /// <summary>
        /// Can-execute check for ClubSelectedCommand. Header and disabled items are never
        /// selectable, and an already selected club can always be toggled off. An unselected club
        /// is allowed only while fewer than 14 are selected; at 14, tapping a fifteenth shows the
        /// limit alert, keeps it unselected and returns false.
        /// </summary>
        private bool CanSelectClub(BagClubModel clubBagModel)
        {
            if (clubBagModel.IsHeaderItem || !clubBagModel.IsEnabled)
                return false;

            if (clubBagModel.IsSelected || SelectedClubs.Count() < 14)
                return true;

            ShowMaxClubCountAlert();
            clubBagModel.IsSelected = false;
            return false;
        }

        private void ShowMaxClubCountAlert()
        {
            // The alert is not awaited, so the check returns without waiting for the user to
            // dismiss it; the AlertTitle string gets 14 substituted for its maxClubCount
            // placeholder.
            _userInteraction.AlertAsync(
                Strings.SelectClubsFromBag_MaxClubCount_AlertMessage, 
                Strings.SelectClubsFromBag_MaxClubCount_AlertTitle.TranslateFormat(
                    "maxClubCount", 14.ToString()),
                Strings.GotItText);
        }

        private Task DoActionCommand()
        {
            // Passes on the BagClub of each selected item in list order, without the wrapper
            // models.
            var selectedClubs = _clubModels.Where(c => c.IsSelected)
                .Select(s => s.BagClub).ToList();

            return NavigationService.Navigate<CreateProfileViewModel,
                CreateProfileViewModel.InitializeParameters>(
                new CreateProfileViewModel.InitializeParameters(selectedClubs));
        }

        private Task DoBackButtonCommand()
        {
            return NavigationService.Close(this);
        }
    }
}

/*
 * Shows the site's non-dynamic bays as a searchable list sorted by bay number, as one step of the
 * onboarding flow. Initialize fills BayItems from _siteService.Bays, or takes the cancel path when
 * there is no bay list. Search edits BayItems in place, removing and adding items rather than
 * rebuilding the list. Selecting an item marks only that bay as selected, then runs
 * OnboardingParameters.SessionServiceAction and continues the navigation flow when it returns
 * true. Cancelling runs the BaySelectionCancelled callback, if there is one, and pops back to the
 * root view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    public class BaySelectionViewModel : BaseActivityFlowViewModel
    {
        private readonly ILogger<BaySelectionViewModel> _logger;
        private readonly ISiteService _siteService;
        /// <summary>
        /// Not injected directly but taken from the site service in the constructor; it supplies
        /// the splash image used as the background.
        /// </summary>
        private readonly ICourseService _courseService;

        private string _title;
        private string _backgroundImageUrl;

        /// <summary>
        /// The comparer orders bays by the number in their name, so "Bay 2" sorts next to "Bay 10"
        /// by value rather than by text; Descending is off, so the lowest number comes first.
        /// </summary>
        public SortableObservableCollection<BayItemViewModel> BayItems { get; } = new SortableObservableCollection<BayItemViewModel>
        {
            Comparer = new BayComparer(),
            Descending = false,
        };

        public string CloseButtonTestIdentifier { get; } = "BaySelection_CloseButtonId";

        public BaySelectionViewModel(
            ILogger<BaySelectionViewModel> logger,
            IMvxNavigationService navigationService,
            IQuavitoEventService eventService,
            ISiteService siteService,
            INavigationFlowService navigationFlowService)
            : base(eventService, navigationService, navigationFlowService)
        {
            _logger = logger;
            _siteService = siteService;
            _courseService = siteService.CourseService;
            // The command unwraps the tapped item to its Bay, so the selection logic works on Bay
            // objects and finds the matching item again by ==.
            SelectedBayItemChangedCommand = new MvxAsyncCommand<BayItemViewModel>(bayItem => SelectedBayChanged(bayItem.Bay));
            CancelCommand = new MvxAsyncCommand(DoCancelCommand);
            UpdateSearchCommand = new MvxCommand<string>(DoUpdateSearchCommand);
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // A null Bays property becomes a null list and counts as having no data. An empty list
            // is not null, so it simply shows no items.
            var bays = _siteService.Bays?.Where(b => !b.IsDynamic).ToList();
            if (bays == null)
            {
                // Starts the cancel path (callback, then pop to root) and returns before Title and
                // BackgroundImageUrl are set.
                CancelCommand.Execute();
                return;
            }

            foreach (var bay in bays)
            {
                BayItems.Add(new BayItemViewModel(bay));
            }

            Title = Strings.BaySelectViewTitle;
            BackgroundImageUrl = _courseService.CourseSplashScreenPath;
        }

        protected override void OnLanguageWillChangeEvent()
        {
            base.OnLanguageWillChangeEvent();
            // Strings is read again, so the title follows the newly chosen language.
            Title = Strings.BaySelectViewTitle;
        }

        public IMvxAsyncCommand<BayItemViewModel> SelectedBayItemChangedCommand { get; }

        public IMvxAsyncCommand CancelCommand { get; }

        public IMvxCommand<string> UpdateSearchCommand { get; }

        private async Task SelectedBayChanged(Bay bay)
        {
            // The highlight is updated before the OnboardingParameters check, so the list shows
            // the choice even when no flow is attached.
            OnSelectedBayChanged(bay);

            if (OnboardingParameters == null)
            {
                return;
            }

            _logger.LogInformation("Running OnboardingParameters.SessionServiceAction");

            // Passes false as the first argument, where the dynamic-bay location screen passes
            // OnboardingParameters.DidShowLoading instead.
            var closingBayDirectlyAfterProgress = await OnboardingParameters.SessionServiceAction(
                false,
                bay,
                OnboardingParameters.HasSelectedBayOnce);

            // Only a true result moves the flow on; on any other result this view stays open and
            // the user can pick again.
            if (closingBayDirectlyAfterProgress == true)
            {
                // Set before Continue, so this view is taken off the navigation stack once it is
                // hidden.
                RemoveViewFromNavigatonStackAfterHide = true;
                _logger.LogInformation("Continuing Navigation Flow");
                await NavigationFlowService.Continue(OnboardingParameters);
            }
        }

        private void OnSelectedBayChanged(Bay bay)
        {
            if (bay == null)
            {
                return;
            }

            _logger.LogInformation("Selected Bay Changed. Bay Name: {BayName}, Bay Id: {BayId}", bay.Name, bay.Id);

            // Every item is cleared first, so at most one item is marked as selected at any time.
            foreach (var bayItem in BayItems)
            {
                bayItem.Selected = false;
            }

            // Uses the same == match on Bay that search uses. A bay that is currently filtered out
            // of the list simply leaves nothing selected.
            var bayItemToBeSelected = BayItems?.FirstOrDefault(bi => bi.Bay == bay);
            if (bayItemToBeSelected != null)
            {
                bayItemToBeSelected.Selected = true;
            }
        }

        private async Task DoCancelCommand()
        {
            // The callback receives HasSelectedBayOnce; the pop to root happens whether or not a
            // callback is set.
            if (OnboardingParameters?.BaySelectionCancelled != null)
            {
                await OnboardingParameters.BaySelectionCancelled(OnboardingParameters.HasSelectedBayOnce);
            }

            await NavigationService.ChangePresentation(new MvxPopToRootPresentationHint());
        }

        /// <summary>
        /// Computes the wanted bays, then reconciles BayItems against them, so items that stay keep
        /// their Selected state. For example, with Bay 1, Bay 2 and Bay 12 shown, searching "1"
        /// keeps Bay 1 and Bay 12 and removes Bay 2.
        /// </summary>
        private void DoUpdateSearchCommand(string searchString)
        {
            if (_siteService.Bays == null)
            {
                return;
            }

            List<Bay> newBays;

            // A null, empty or blank search restores every non-dynamic bay.
            if (string.IsNullOrWhiteSpace(searchString))
            {
                newBays = _siteService.Bays.Where(b => !b.IsDynamic).ToList();
            }
            else
            {
                // The match is a case-insensitive substring of the name, so "  bay 1 " matches
                // "Bay 1" and "Bay 12".
                var cleanSearchString = searchString.Trim().ToUpper();
                newBays = _siteService.Bays.Where(b => !b.IsDynamic && b.Name.ToUpper().Contains(cleanSearchString)).ToList();
            }

            // Iterates a snapshot, because removing from the collection while enumerating it
            // directly would throw.
            foreach (var bayItem in BayItems.ToArray())
            {
                if (!newBays.Contains(bayItem.Bay))
                {
                    BayItems.Remove(bayItem);
                }
            }

            foreach (var bay in newBays)
            {
                // Only bays that are missing get a new item, so existing items and their state are
                // reused.
                if (!BayItems.Any(bi => bi.Bay == bay))
                {
                    BayItems.Add(new BayItemViewModel(bay));
                }
            }
        }

        public string Title
        {
            // The getter returns an empty string instead of null, so bindings never receive null;
            // the same holds for BackgroundImageUrl.
            get => _title ?? string.Empty;
            set => SetProperty(ref _title, value);
        }

        public string TitleTestIdentifier => "BaySelection_TitleLabelId";

        public string BackgroundImageUrl
        {
            get => _backgroundImageUrl ?? string.Empty;
            set => SetProperty(ref _backgroundImageUrl, value);
        }

        private class BayComparer : IComparer<BayItemViewModel>
        {
            public int Compare(BayItemViewModel x, BayItemViewModel y)
            {
                // Removes every character except digits and '.', so "Bay 12" becomes "12" and "Bay
                // 1.5" becomes "1.5".
                var numberX = Regex.Replace(x.Name, "[^0-9.]", "");
                var numberY = Regex.Replace(y.Name, "[^0-9.]", "");

                // A pair is compared by number only when both names reduce to a whole number.
                // "1.5", or a name with no digits (which reduces to ""), fails int.TryParse and
                // falls through to the ordinal comparison.
                if (int.TryParse(numberX, out int intX) && int.TryParse(numberY, out int intY))
                {
                    return intX.CompareTo(intY);
                }

                // The fallback is an ordinal comparison of the full names, so it is case-sensitive
                // and compares character codes.
                return string.CompareOrdinal(x.Name, y.Name);
            }
        }
    }
}

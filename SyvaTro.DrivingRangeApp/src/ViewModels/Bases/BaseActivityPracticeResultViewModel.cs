/*
 * Shared base for practice result screens, holding the bindable header texts, the report card
 * list, the per-activity view models and the commands and interaction the views bind to. Derived
 * classes fill the strokes, bay data, select command, bottom bar and renderer, and decide NoData
 * and HasSelectedGroup. SelectedIndex ties the activity view models together so that only the one
 * at the selected position accepts gestures. Closing goes through the navigation service and can
 * be overridden.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Numerics;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseActivityPracticeResultViewModel : BaseViewModel<ActivityPracticeResultParameter>
    {
        private string _siteName = string.Empty;
        private string _activityDate = string.Empty;
        private string _shotCount = string.Empty;
        /// <summary>
        /// Protected so derived classes can raise it, while views subscribe through
        /// ExpandOrCollapseInteraction.
        /// </summary>
        protected readonly MvxInteraction _expandOrCollapseInteraction = new MvxInteraction();
        private ObservableCollection<IPracticeReportCardModel>? _practiceReportCardModels;
        private int _selectedIndex;

        public abstract bool NoData { get; }

        public MvxObservableCollection<BaseActivityViewModel> ActivityViewModels { get; } = new MvxObservableCollection<BaseActivityViewModel>();

        public abstract bool HasSelectedGroup { get; }

        protected List<StrokeWrapper> Strokes { get; set; } = default!;
        protected Vector3 BayPosition { get; set; }
        protected Bay Bay { get; set; } = default!;

        public IMvxInteraction ExpandOrCollapseInteraction => _expandOrCollapseInteraction;

        public IMvxCommand SelectShotGroupCommand { get; protected set; } = default!;

        public MvxAsyncCommand CloseCommand { get; protected set; }

        public PracticeReportBottomBarModel PracticeReportBottomBarModel { get; protected set; } = default!;
        public PracticeResultRenderViewModel RenderViewModel { get; protected set; } = default!;

        /// <summary>
        /// False rather than true while the backing list is still null, because null?.Count gives
        /// null, which does not equal 0.
        /// </summary>
        public bool IsCardModelsEmpty => _practiceReportCardModels?.Count == 0;

        public string SiteName
        {
            // Upper-cased on every read; the stored value keeps its original case.
            get => _siteName.ToUpperInvariant();
            protected set => SetProperty(ref _siteName, value);
        }

        public string ActivityDate
        {
            get => _activityDate;
            protected set => SetProperty(ref _activityDate, value);
        }

        public string ShotCount
        {
            get => _shotCount;
            protected set => SetProperty(ref _shotCount, value);
        }

        public ObservableCollection<IPracticeReportCardModel> PracticeReportCardModels
        {
            // Creates an empty collection on first read, after which IsCardModelsEmpty reads true,
            // but no change is raised for it on this path.
            get => _practiceReportCardModels ?? (_practiceReportCardModels = new ObservableCollection<IPracticeReportCardModel>());
            set
            {
                // IsCardModelsEmpty is raised on every assignment, whether or not SetProperty saw
                // a change.
                SetProperty(ref _practiceReportCardModels, value);
                RaisePropertyChanged(() => IsCardModelsEmpty);
            }
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            protected set
            {
                SetProperty(ref _selectedIndex, value);
                // The loop runs on every set, even an unchanged one. With three view models and
                // index 1, only the second gets gestures, and an index outside 0 to 2 disables all
                // of them.
                for (var i = 0; i < ActivityViewModels.Count; i++)
                {
                    ActivityViewModels[i].GesturesEnabled = i == _selectedIndex;
                }
            }
        }

        protected BaseActivityPracticeResultViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService)
            : base(eventService, navigationService)
        {
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        protected virtual Task<bool> DoCloseCommand()
        {
            // The command passes back the bool result of the close call.
            return NavigationService.Close(this);
        }
    }
}

/*
 * Builds the practice-result report for one activity: a 3D render of the strokes, a stroke table,
 * a card per club with average, consistency, score and a shot-distribution chart, and a gapping
 * card. Prepare stores the strokes, bay and clubs, then InitializeModels creates the table before
 * the club data and cards, and SubscribeToEvents wires the render view model and bottom bar. Club
 * selection is kept in step with the render view model through the per-club Guids in ClubIds, with
 * Guid.Empty meaning no club. Each bottom-bar change recomputes the club averages, and the cards
 * and render strokes are rebuilt from them.
 */
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.WeakSubscription;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Numerics;
using System.Linq;
using System.Threading.Tasks;
using SyvaTro.Api.Measures;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using static SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Charts;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Comparers;
using SyvaTro.DrivingRangeApp.UseCases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public partial class ActivityPracticeResultViewModel : BaseActivityPracticeResultViewModel
    {
        /// <summary>
        /// Uses Cast, so every entry in ActivityViewModels must be a BaseActivityClubViewModel or
        /// enumeration throws InvalidCastException.
        /// </summary>
        protected IEnumerable<BaseActivityClubViewModel> ActivityClubViewModels => ActivityViewModels.Cast<BaseActivityClubViewModel>();
        /// <summary>
        /// Opaque grey used for strokes that have no club.
        /// </summary>
        protected Color ColorNoClub => Color.FromArgb(255, 160, 160, 160);
        /// <summary>
        /// Falls back to Carry while the bottom bar model is null, so IsCarry is true until a total
        /// distance is chosen.
        /// </summary>
        protected PracticeReportDistanceType DistanceType => PracticeReportBottomBarModel?.SelectedDistanceType ?? PracticeReportDistanceType.Carry;
        protected bool IsCarry => DistanceType == PracticeReportDistanceType.Carry;

        public string NoUsedClubsTitle => Strings.PracticeReport_NoClubsTitle;
        public string NoUsedClubsDescription => Strings.PracticeReport_NoClubsDescription;
        public string TargetsText => Strings.PracticeReport_TargetText;

        /// <summary>
        /// True when UsedClubs is null or empty; this also hides the ball-conversion option in the
        /// bottom bar.
        /// </summary>
        public override bool NoData => UsedClubs.IsNullOrEmpty();
        public override bool HasSelectedGroup => SelectedClub != null;

        public string UsedClubCount
        {
            get => _usedClubCount;
            protected set => SetProperty(ref _usedClubCount, value);
        }

        public List<Club> UsedClubs
        {
            get => _usedClubs;
            set => SetProperty(ref _usedClubs, value);
        }

        public Club SelectedClub
        {
            get => _selectedClub;
            private set
            {
                // Averages are recomputed and HasSelectedGroup is raised only when the selected
                // club actually changes.
                if (SetProperty(ref _selectedClub, value))
                {
                    PopulateAverages();
                    RaisePropertyChanged(() => HasSelectedGroup);
                }
            }
        }

        public bool IsNormalized
        {
            get => _isNormalized;
            set
            {
                // On a real change the value is written to the settings service and pushed to each
                // club view model, so the setting and the per-club views stay the same.
                if (SetProperty(ref _isNormalized, value))
                {
                    _settingService.Normalized = _isNormalized;
                    foreach (var viewModel in ActivityClubViewModels)
                    {
                        viewModel.IsNormalized = _isNormalized;
                    }
                }
            }
        }

        public bool IsClubGroupExpanded
        {
            get => _isClubGroupExpanded;
            set => SetProperty(ref _isClubGroupExpanded, value);
        }

        public IReadOnlyList<TMParameter> Parameters
        {
            get => _parameters;
            set => SetProperty(ref _parameters, value);
        }

        public ActivityPracticeResultViewModel(IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            ILogger<ActivityPracticeResultViewModel> logger,
            IClubService clubService,
            IAverageService averageService,
            IPropertyInfoService propertyInfoService,
            IParameterService parameterService,
            IPlatformHelperService platformHelperService,
            IMeasurementValueService measurementValueService,
            ISettingsService settingService,
            IClubSortingService clubSortingService,
            IActivityReportProvider activityReportService,
            IUnitSystemInfoService unitSystemInfoService,
            IQuavitoImageLoader imageLoader,
            IsAndroidUseCase isAndroidUseCase)
            : base(eventService, navigationService)
        {
            // Defaults: the club count shows "-" until PrepareClubsData sets it, and the report
            // starts normalized and using actual carry.
            _parameters = new List<TMParameter>();
            _usedClubCount = "-";
            _isNormalized = true;
            UseCarryActual = true;
            ClubIds = new Dictionary<Club, Guid>();
            _clubService = clubService;
            _averageService = averageService;
            Logger = logger;
            PropertyInfoService = propertyInfoService;
            MeasurementValueService = measurementValueService;
            _settingService = settingService;
            ClubSortingService = clubSortingService;
            ParameterService = parameterService;
            ActivityReportService = activityReportService;
            _platformHelperService = platformHelperService;
            _unitSystemInfoService = unitSystemInfoService;
            _imageLoader = imageLoader;
            _isAndroidUseCase = isAndroidUseCase;

            SelectShotGroupCommand = new MvxCommand<int?>(SelectShotGroup, CanSelectShotGroup);
            ExpandOrCollapseItemCommand = new MvxAsyncCommand<IPracticeReportCardModel>(DoExpandOrCollapseItemCommand);
            PracticeTablePropertyInfoService = new PracticeTablePropertyInfoService(propertyInfoService);
            PracticeReportBottomBarModel = new PracticeReportBottomBarModel();

            // The expand-all command ignores its argument and always passes typeof(BaseClubModel),
            // the only type DoExpandOrCollapseAllCommand acts on.
            PracticeReportCardHeaderModel = new HeaderModel
            {
                TitleText = Strings.PracticeReport_Card_ClubHeader,
                ExpandCollapseAllText = Strings.PracticeReport_Card_ExpandAllText,
                IsExpandCollapseAllTextVisible = true,
                ExpandOrCollapseAllCommand = new MvxAsyncCommand<Type>(x => DoExpandOrCollapseAllCommand(typeof(BaseClubModel))),
            };
        }

        protected override Task<bool> DoCloseCommand()
        {
            // The normalized setting is true while the report is prepared
            // (PreparePracticeResultModels) and is reset to false when the report closes.
            _settingService.Normalized = false;
            return base.DoCloseCommand();
        }

        public override void Prepare(ActivityPracticeResultParameter parameter)
        {
            // The render view model must exist before the models are built, because the card
            // update clears and refills it.
            RenderViewModel = new PracticeResultRenderViewModel(_platformHelperService.GetDeviceScale(), _imageLoader);
            _renderViewModelPropertyChangedSubscription = RenderViewModel.WeakSubscribe(OnRenderViewModelPropertyChanged);
            RenderViewModel.ChangeView(parameter?.TopView, parameter.Bay);
            Strokes = parameter.Strokes;
            Bay = parameter.Bay;
            BayPosition = Bay.SiteLocation.ToVector3();
            UsedClubs = parameter.UsedClubs;
            ActivityDate = parameter.ActivityDate.LocalDateTime.ToShortDateString();
            SiteName = parameter.SiteName;

            // Order matters: the table and models use Strokes, Bay and UsedClubs set above, and
            // subscriptions start only after the first build, so building does not trigger
            // bottom-bar handling.
            InitializeModels();
            SubscribeToEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Subscriptions are disposed and set to null, so a second Dispose call does
                // nothing to them.
                _bottomBarSubscription?.Dispose();
                _bottomBarSubscription = null;

                _renderViewModelPropertyChangedSubscription?.Dispose();
                _renderViewModelPropertyChangedSubscription = null;
            }

            base.Dispose(disposing);
        }

        protected void InitializeModels()
        {
            // The table collection and Parameters must exist first: stroke rows are added to the
            // collection, and each club view model gets both.
            InitializePracticeTableView();
            PreparePracticeResultModels();
        }

        protected void SubscribeToEvents()
        {
            _renderViewModelPropertyChangedSubscription = RenderViewModel.WeakSubscribe(OnRenderViewModelPropertyChanged);
            _bottomBarSubscription = PracticeReportBottomBarModel.WeakSubscribe(BottomBarPropertyChanged);
        }

        protected virtual BaseActivityClubViewModel GetActivityClubViewModel(Club club)
        {
            // Virtual so a derived report can supply a different club view model; each one gets
            // the shared table collection and parameter list.
            return new ActivityClubViewModel(club, _clubService.GetColor(club), PracticeTableViewCollection, Parameters, _isAndroidUseCase, PropertyInfoService);
        }

        /// <summary>
        /// Gives each used club a fresh Guid that identifies its stroke group in the render view
        /// model. Dictionary.Add throws if the list contains a club twice under Club equality.
        /// </summary>
        private void GenerateClubIds(List<Club> usedClubs)
        {
            ClubIds.Clear();
            foreach (var club in usedClubs)
            {
                ClubIds.Add(club, Guid.NewGuid());
            }
        }

        protected Guid GetClubId(Club club)
        {
            // Throws KeyNotFoundException for a club that was not in UsedClubs when the ids were
            // generated.
            return ClubIds[club];
        }

        /// <summary>
        /// Builds one club card. The average is rounded to one decimal (for example 152.46 becomes
        /// 152.5), its unit comes from the CarryActual format info and the consistency unit from
        /// the Total format info. The title follows the carry/total choice.
        /// </summary>
        private BaseClubModel GetClubModel(Club club, double averageValue, double consistencyValue, double score, IEnumerable<ShotDistributionChartData> chartData, IEnumerable<StrokeWrapper> strokes)
        {
            var carryFormatInfo = PropertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual");
            var totalFormatInfo = PropertyInfoService.GetMeasurementPropertyFormatInfo("Total");

            // ShotCount is counted over all of the activity's strokes by club Id, not over the
            // strokes passed in.
            return new ClubModel(club)
            {
                Strokes = strokes ?? new List<StrokeWrapper>(),
                ClubName = string.IsNullOrEmpty(club.ShortName) ? club.Name : club.ShortName,
                Color = _clubService.GetColor(club),
                ShotCount = GetUsedClubShotCount(club, Strokes),
                AverageCarryValue = Math.Round(averageValue, 1),
                AverageCarryUnit = carryFormatInfo?.ShortUnit ?? string.Empty,
                AverageCarryTitle = IsCarry ? Strings.PracticeReport_Card_AverageCarryText : Strings.PracticeReport_Card_AverageTotalText,
                ConsistencyValue = Math.Round(consistencyValue, 1),
                ConsistencyUnit = totalFormatInfo?.ShortUnit ?? string.Empty,
                ScoreValue = Math.Round(score, 1),
                ScoreUnit = string.Empty,
                ShotDistributionChart = new ShotDistributionChart
                {
                    Data = chartData,
                    TypeFace = _platformHelperService.GetSkiaTypefaceFromAssetFont("Oswald-Medium"),
                    TypeFaceNoTargets = _platformHelperService.GetSkiaTypefaceFromAssetFont("Lato-Regular"),
                    DeviceScale = _platformHelperService.GetDeviceScale(),
                },
                ExpandOrCollapseCommand = new MvxAsyncCommand<bool>(DoExpandOrCollapseCommand)
            };
        }

        /// <summary>
        /// Per-card command: raises the expand/collapse interaction and then updates the expand-all
        /// header from the new state. It does not toggle the card itself.
        /// </summary>
        protected Task DoExpandOrCollapseCommand(bool isExpanded)
        {
            _expandOrCollapseInteraction.Raise();
            CheckGroupExpandedState(isExpanded);

            return Task.CompletedTask;
        }

        /// <summary>
        /// A null formattable value gives a null numeric value and "-" as display text; otherwise
        /// the text is formatted with the current UI culture.
        /// </summary>
        protected virtual void PopulateClubViewModelValues(BaseActivityClubViewModel clubViewModel, IFormattableValue formattableAverageValue, IFormattableValue formattableConsistencyValue)
        {
            clubViewModel.ClubAverageValue = formattableAverageValue?.Value;
            clubViewModel.ClubConsistencyValue = formattableConsistencyValue?.Value;
            clubViewModel.ClubAverage = formattableAverageValue?.ToString(null, CultureInfo.CurrentUICulture) ?? "-";
            clubViewModel.ClubConsistency = formattableConsistencyValue?.ToString(null, CultureInfo.CurrentUICulture) ?? "-";
        }

        protected static int GetUsedClubShotCount(Club club, IEnumerable<StrokeWrapper> strokes)
        {
            // A null club counts 0; otherwise strokes are matched by club Id, so strokes without a
            // club are not counted for a club with an Id.
            return club == null ? 0 : strokes.Count(s => s.Club?.Id == club.Id);
        }

        private void InitializePracticeTableView()
        {
            // The property setter raises a change notification; the table collection below
            // receives the same list through the backing field.
            Parameters = ParameterService.AvailableParameters.ToList();
            PracticeTableViewCollection = new PracticeTableViewCollection(_averageService, MeasurementValueService, _parameters, _settingService, PracticeTablePropertyInfoService);
        }

        private void PreparePracticeResultModels()
        {
            // The average service is reloaded with the strokes before any averages are read from
            // it.
            _averageService.ReloadStrokes(Strokes);
            var strokeCount = Strokes?.Count ?? 0;
            ShotCount = Strings.ActivityPracticeResult_ShotSuffix.TranslateFormat(strokeCount, new[] { "count", strokeCount.ToString() });
            PrepareClubsData();
            // Set after PrepareClubsData so NoData reflects the sorted used-club list.
            PracticeReportBottomBarModel.IsBallConversionVisible = !NoData;
            AddStrokesGroupedByClub();

            // Without a club list only the cards and render strokes are built; no club view models
            // or averages exist.
            if (UsedClubs == null)
            {
                UpdatePracticeReportCardDataModels();
                return;
            }

            _settingService.Normalized = true;
            // Club view models must exist before PopulateAverages and the card update, since both
            // read averages from ActivityClubViewModels.
            AddActivityClubViewModels();
            PopulateAverages();
            UpdatePracticeReportCardDataModels();
        }

        protected virtual void PrepareClubsData()
        {
            if (UsedClubs.IsNullOrEmpty())
            {
                return;
            }

            // The count text is formed from the unsorted list; sorting keeps the count. Ids are
            // generated last, from the sorted list that selection indexes refer to.
            UsedClubCount = Strings.ActivityPracticeResult_ClubSuffix.TranslateFormat(UsedClubs.Count, new[] { "count", UsedClubs.Count.ToString() });
            UsedClubs = ClubSortingService.GetOrderedClubsFrom(UsedClubs);
            _clubService.SetUsedClubs(UsedClubs);
            GenerateClubIds(UsedClubs);
        }

        /// <summary>
        /// Null means advance to the next club and is always allowed; otherwise the index must be
        /// in 0..Count-1. With 3 view models, 2 is allowed and 3 or -1 is not.
        /// </summary>
        private bool CanSelectShotGroup(int? currentIndex)
        {
            if (currentIndex == null)
            {
                return true;
            }

            if (currentIndex >= ActivityViewModels.Count)
            {
                return false;
            }

            return currentIndex >= 0;
        }

        private void SelectShotGroup(int? currentIndex)
        {
            // Commands come from the UI, so the selection is also sent to the render view model.
            SelectShotGroup(currentIndex, true);
        }

        private void SelectShotGroup(int? currentIndex, bool setInRenderViewModel)
        {
            if (UsedClubs == null || !UsedClubs.Any())
            {
                return;
            }

            // With no index the selection steps forward: none selected gives 0, club i gives i+1.
            // FindIndex returns -1 for an unknown club, which gives 0. With 3 clubs, repeated
            // calls go 0, 1, 2, then to no selection.
            int index;
            if (currentIndex != null)
            {
                index = (int)currentIndex;
            }
            else
            {
                index = SelectedClub == null ? 0 : UsedClubs.FindIndex(c => c.Equals(SelectedClub)) + 1;
            }

            // An index past the last club clears the selection. SelectedIndex keeps its last value
            // in that case.
            if (index <= UsedClubs.Count - 1)
            {
                SelectedIndex = index;
                SelectedClub = UsedClubs[index];
                if (setInRenderViewModel)
                {
                    RenderViewModel.SetSelectedGroup(ClubIds[SelectedClub]);
                }
            }
            else
            {
                SelectedClub = null;
                if (setInRenderViewModel)
                {
                    // Guid.Empty tells the render view model that no group is selected.
                    RenderViewModel.SetSelectedGroup(Guid.Empty);
                }
            }
        }

        private void AddStrokesGroupedByClub()
        {
            foreach (var stroke in Strokes)
            {
                // Each created row is cast with as and then used, so rows must be
                // TableViewItemViewModel instances; they get the measurement service and parameter
                // list.
                PracticeTableViewCollection?.Add(stroke, item =>
                {
                    (item as TableViewItemViewModel).MeasurementValueService = MeasurementValueService;
                    (item as TableViewItemViewModel).Parameters = Parameters;
                });
            }
        }

        protected virtual void AddActivityClubViewModels()
        {
            if (UsedClubs.IsNullOrEmpty())
            {
                return;
            }

            foreach (var club in UsedClubs)
            {
                // Each club is built in its own try, so a failing club is logged and skipped and
                // the remaining clubs are still added.
                try
                {
                    var activityClubViewModel = GetActivityClubViewModel(club);
                    activityClubViewModel.UpdateStrokeCollection();
                    ActivityViewModels.Add(activityClubViewModel);
                }
                catch (Exception e)
                {
                    Logger.LogWarning(e, "Problem occured while adding club viewmodel");
                }
            }
        }

        private void OnRenderViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PracticeResultRenderViewModel.SelectedGroup))
            {
                var groupId = RenderViewModel.SelectedGroup;
                // Guid.Empty clears the selection through the setter only; the render view model
                // is not called back.
                if (groupId == Guid.Empty)
                {
                    SelectedClub = null;
                    return;
                }

                // First throws InvalidOperationException if the group Guid is not in ClubIds. The
                // selection is applied with false, so it is not sent back to the render view model
                // it came from.
                var pair = ClubIds.First(c => c.Value == groupId);
                var clubIndex = UsedClubs.IndexOf(pair.Key);
                SelectShotGroup(clubIndex, false);
            }
        }

        protected virtual IEnumerable<BaseClubModel> CreateClubModels(List<StrokeWrapper> strokes, bool isNormalized, Vector3 bayPosition)
        {
            // Strokes without a club are dropped, and the rest are grouped per club in the sorting
            // service's order, with ClubEquality deciding which clubs are the same.
            var groupedStrokesPerClub = ClubSortingService
                .GetOrderedStrokesFrom(strokes)
                .Where(s => s.Club != null)
                .GroupBy(s => s.Club, new ClubEquality());

            // Lazy iterator: card models are computed only when enumerated, and each enumeration
            // recomputes them with the current distance type.
            foreach (var clubStrokes in groupedStrokesPerClub)
            {
                // Average and consistency come from the club view models. The score uses only this
                // club's strokes. The chart receives all strokes together with the club.
                var (averageValue, consistencyValue) = ActivityReportService.GetAverageAndConsistencyForClub(clubStrokes.Key, ActivityClubViewModels);
                var score = ActivityReportService.GetAverageCombineScore(clubStrokes, DistanceType, isNormalized, bayPosition);
                var chartData = ActivityReportService.GetShotDistributionChartData(clubStrokes.Key, strokes, DistanceType, Bay.SiteLocation.ToVector3(), isNormalized: isNormalized);
                var clubModel = GetClubModel(clubStrokes.Key, averageValue, consistencyValue, score, chartData, clubStrokes);
                yield return clubModel;
            }
        }

        private void UpdatePracticeReportCardDataModels()
        {
            // An empty card collection marks the first build, which creates the cards. Later
            // builds update the existing cards in place.
            var isFirstTime = PracticeReportCardModels.Count == 0;
            var gappingModel = PracticeReportCardModels.OfType<GappingModel>().FirstOrDefault();
            // When a gapping card exists, its own list is used, so later updates change that
            // card's data in place.
            var gappingClubModels = gappingModel == null ? new List<GappingModel.ClubGapping>() : gappingModel.ClubsGappings;

            // First build order: club header, club cards, gapping header, gapping card.
            if (isFirstTime)
            {
                PracticeReportCardModels.Add(PracticeReportCardHeaderModel);
            }

            // The render view model is cleared and refilled on each build, so it always matches
            // the current carry/total and normalization settings.
            RenderViewModel.ClearAll();
            RenderViewModel.SetShowCarry(IsCarry);

            var noClubStrokes = Strokes.Where(s => s?.Club == null);
            // Strokes without a club go under Guid.Empty in grey and are never normalized.
            RenderViewModel.AddStrokes(Guid.Empty, ColorNoClub, noClubStrokes, false);

            foreach (var clubModel in CreateClubModels(Strokes, IsNormalized, BayPosition))
            {
                if (isFirstTime)
                {
                    PracticeReportCardModels.Add(clubModel);
                    gappingClubModels.Add(new GappingModel.ClubGapping(clubModel));
                }
                else
                {
                    // On later builds the existing club card and its gapping entry are updated
                    // from the freshly computed model.
                    UpdateExistingClubModels(clubModel, gappingClubModels);
                }

                // Matched by club Id; a club missing from ClubIds gets Guid.Empty as its group.
                var clubId = ClubIds.FirstOrDefault(cb => cb.Key.Id.Equals(clubModel.Model.Id)).Value;
                RenderViewModel.AddStrokes(clubId, clubModel.Color, clubModel.Strokes, IsNormalized);
            }

            if (isFirstTime)
            {
                PracticeReportCardModels.Add(new HeaderModel
                {
                    TitleText = Strings.PracticeReport_Card_GappingHeader
                });
            }

            if (gappingModel == null)
            {
                PracticeReportCardModels.Add(new GappingModel(_unitSystemInfoService)
                {
                    ClubsGappings = gappingClubModels,
                });
            }
            else
            {
                // The gapping list was changed in place, so a change is raised for the gapping
                // view to refresh.
                gappingModel.RaisePropertyChanged(() => gappingModel.ClubsGappings);
            }
        }

        private void UpdateExistingClubModels(BaseClubModel clubModel, List<GappingModel.ClubGapping> clubGappings)
        {
            // The card is found by Id, but the gapping entry is found by ClubName.
            GetClubModels().FirstOrDefault(m => m.Id == clubModel.Id).FromClubModel(clubModel);
            (clubGappings?.FirstOrDefault(cg => cg.ClubName == clubModel.ClubName)).FromClubModel(clubModel);
        }

        private Task DoExpandOrCollapseAllCommand(Type type)
        {
            // Toggles the group state and sets every club card to it, then raises the interaction.
            // Other types do nothing.
            if (type == typeof(BaseClubModel))
            {
                var clubModels = GetClubModels();
                UpdateGroupExpandedState(!IsClubGroupExpanded);
                clubModels.ForEach(club => club.IsExpanded = IsClubGroupExpanded);
                _expandOrCollapseInteraction.Raise();
            }

            return Task.CompletedTask;
        }

        private IEnumerable<BaseClubModel> GetClubModels()
        {
            // Lazy; each enumeration reads the current card collection.
            return PracticeReportCardModels.OfType<BaseClubModel>();
        }

        private void UpdateGroupExpandedState(bool newState)
        {
            IsClubGroupExpanded = newState;
            // The header text names the next action: when the group is expanded it offers
            // "collapse all".
            PracticeReportCardHeaderModel.ExpandCollapseAllText = newState ? Strings.PracticeReport_Card_CollapseAllText : Strings.PracticeReport_Card_ExpandAllText;
        }

        private void CheckGroupExpandedState(bool isExpanded)
        {
            var groupModels = GetClubModels();
            // The group state flips only when every card differs from it. For example, with the
            // group collapsed and 3 cards, expanding the third card makes all 3 differ, so the
            // group becomes expanded. With no cards, All is true and the state is set as well.
            if (groupModels.All(x => (x.IsExpanded != IsClubGroupExpanded)))
            {
                UpdateGroupExpandedState(isExpanded);
            }
        }

        private Task DoExpandOrCollapseItemCommand(IPracticeReportCardModel cardModel)
        {
            if (cardModel is BaseClubModel clubGroup)
            {
                // The card is toggled here, and then the group state is checked against its new
                // value.
                clubGroup.IsExpanded = !clubGroup.IsExpanded;
                CheckGroupExpandedState(clubGroup.IsExpanded);
            }

            return Task.CompletedTask;
        }

        protected void BottomBarPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PracticeReportBottomBarModel.IsNormalized))
            {
                // Goes through the IsNormalized setter so the settings service and club view
                // models are updated too.
                IsNormalized = PracticeReportBottomBarModel.IsNormalized;
            }
            else if (e.PropertyName == nameof(PracticeReportBottomBarModel.SelectedDistanceType))
            {
                // IsCarry reads the bottom bar's new selection, so the render view model and club
                // view models switch to carry or total together.
                RenderViewModel.SetShowCarry(IsCarry);
                foreach (var viewModel in ActivityClubViewModels)
                {
                    viewModel.IsTotal = !IsCarry;
                }
            }

            // Runs for any bottom-bar property change, including ones not handled above, so
            // averages and cards are rebuilt every time.
            PopulateAverages();
            UpdatePracticeReportCardDataModels();
        }

        private void PopulateAverages()
        {
            foreach (var clubViewModel in ActivityClubViewModels)
            {
                // Each club's values are looked up by club Id using the current normalization,
                // carry/total choice and UseCarryActual.
                var (formattableAverageValue, formattableConsistencyValue) = ActivityReportService.GetFormattableValues(clubViewModel.Club.Id, IsNormalized, IsCarry, UseCarryActual);
                PopulateClubViewModelValues(clubViewModel, formattableAverageValue, formattableConsistencyValue);
            }
        }
    }
}

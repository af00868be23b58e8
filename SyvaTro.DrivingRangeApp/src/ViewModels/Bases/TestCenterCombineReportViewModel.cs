/*
 * Builds a report for a combine session whose shots are grouped by target. For each target it
 * picks a colour pair, hands the strokes to a Skia renderer, and adds them to a shared per-target
 * table collection. It also creates an activity view model, a summary card and a bar-chart value
 * for each target. Prepare sets the date and shot count and subscribes weakly to the renderer, and
 * Initialize builds the table collection before processing the strokes. Target selection is kept
 * in step both ways: the command pushes the chosen group into the renderer, and renderer selection
 * changes flow back through the property-changed handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.WeakSubscription;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.Golf.ProfileStatistics;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using static SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Activities;
using SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using Bay = SyvaTro.Api.Range.Abstractions.Models.Bay;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class TestCenterCombineReportViewModel : BaseActivityPracticeResultViewModel
    {
        /// <summary>
        /// Filled once in the constructor and shared by the table collection, every table item and
        /// each activity view model.
        /// </summary>
        private readonly List<TMParameter> _parameters;
        private readonly ILanguageService _languageService;
        private readonly IAverageService _averageService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly ISettingsService _settingsService;

        /// <summary>
        /// Created in Initialize. Until then it is null, and the null-conditional call in
        /// AddStrokeToTableCollection drops any stroke passed to it.
        /// </summary>
        private PracticeTableViewCollection _strokesGrouppedByTargets;
        private TargetsItem _selectedTarget;
        /// <summary>
        /// Weak subscription to renderer property changes, created in Prepare and released in
        /// Dispose.
        /// </summary>
        private IDisposable _renderViewModelPropertyChangedSubscription;

        protected abstract void AddReportOverviewModel();

        /// <summary>
        /// Supplied by subclasses. A null list makes NoData true and makes ProcessStrokes add
        /// nothing.
        /// </summary>
        protected virtual List<TargetsItem> Targets { get; }

        /// <summary>
        /// Read when Initialize builds the table collection and when each activity view model is
        /// created, so it must be set before Initialize runs.
        /// </summary>
        protected IPropertyInfoService PropertyInfoService { get; set; }

        protected ISessionService SessionService { get; }

        protected IUnitSystemInfoService UnitSystemInfoService { get; }

        /// <summary>
        /// Read by Initialize for the table collection and handed to every table item, so like
        /// PropertyInfoService it must be set beforehand.
        /// </summary>
        protected ProMeasurementValueService MeasurementValueService { get; set; }

        /// <summary>
        /// Rebuilt on each ProcessStrokes run, with one bar value per target in target order.
        /// </summary>
        protected List<AvgScoresByTargetChartValue> ChartList { get; set; }

        public TestCenterCombineRendererViewModel SkiaRenderViewModel { get; }

        public override bool HasSelectedGroup => SelectedTarget != null;

        public TargetsItem SelectedTarget
        {
            get => _selectedTarget;
            private set
            {
                // HasSelectedGroup is derived from this field, so bindings are told about both
                // changes.
                SetProperty(ref _selectedTarget, value);
                RaisePropertyChanged(() => HasSelectedGroup);
            }
        }

        public override bool NoData => Targets.IsNullOrEmpty();

        /// <summary>
        /// Eight colour pairs keyed 0 to 7. ProcessStrokes picks a pair by target index modulo the
        /// count, so the ninth target reuses key 0. First colours the strokes and the bottom of the
        /// bar, and Second colours the top of the bar.
        /// </summary>
        private readonly Dictionary<int, (Color First, Color Second)> _colorsWithGradients =
            new Dictionary<int, (Color, Color)>
            {
                { 0, (Color.FromArgb(0, 122, 255), Color.FromArgb(89, 169, 255)) },
                { 1, (Color.FromArgb(203, 29, 62), Color.FromArgb(255, 45, 85)) },
                { 2, (Color.FromArgb(156, 39, 176), Color.FromArgb(219, 10, 255)) },
                { 3, (Color.FromArgb(76, 175, 83), Color.FromArgb(67, 211, 73)) },
                { 4, (Color.FromArgb(254, 152, 0), Color.FromArgb(255, 192, 30)) },
                { 5, (Color.FromArgb(53, 150, 255), Color.FromArgb(90, 200, 250)) },
                { 6, (Color.FromArgb(0, 150, 136), Color.FromArgb(7, 234, 193)) },
                { 7, (Color.FromArgb(192, 2, 25), Color.FromArgb(246, 5, 34)) }
            };

        protected TestCenterCombineReportViewModel(IQuavitoSceneReaderService sceneReaderService,
            ILogger<TestCenterCombineReportViewModel> logger,
            IQuavitoEventService eventService, IMvxNavigationService navigationService,
            ISettingsService settingService,
            ISessionService sessionService, IAverageService averageService, IPlatformHelperService platformHelperService,
            ILanguageService languageService,
            IQuavitoImageLoader imageLoader) : base(eventService,
            navigationService)
        {
            _languageService = languageService;
            _averageService = averageService;
            _platformHelperService = platformHelperService;
            _settingsService = settingService;

            SessionService = sessionService;
            // The command parameter is an optional index; null means move on to the next target,
            // as handled in SelectShotGroup.
            SelectShotGroupCommand = new MvxCommand<int?>(SelectShotGroup, CanSelectShotGroup);

            SkiaRenderViewModel =
                new TestCenterCombineRendererViewModel(platformHelperService.GetDeviceScale(), sceneReaderService,
                    imageLoader);

            _parameters = new ProParameterService().AvailableParameters.ToList();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the subscription is released here. Clearing the field means a second
                // Dispose call skips it.
                _renderViewModelPropertyChangedSubscription?.Dispose();
                _renderViewModelPropertyChangedSubscription = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Because this is async void, the caller gets control back at the first incomplete await
        /// and cannot wait for renderer initialization. A null parameter leaves everything
        /// untouched.
        /// </summary>
        public override async void Prepare(ActivityPracticeResultParameter parameter)
        {
            if (parameter == null)
            {
                return;
            }

            // The bay gets a new default site coordinate, so BayPosition is whatever vector that
            // default converts to.
            Bay = new Bay
            {
                SiteLocation = new SiteCoordinate()
            };
            BayPosition = Bay.SiteLocation.ToVector3();

            ActivityDate = parameter.ActivityDate.LocalDateTime.ToShortDateString();

            
            // Counts strokes across all targets, so Targets must already be populated here;
            // otherwise the count is 0.
            var shotCount = GetShotCount();
            ShotCount = Strings.ActivityPracticeResult_ShotSuffix.TranslateFormat(shotCount, "count", shotCount.ToString());
            
            RenderViewModel = SkiaRenderViewModel;
            // Subscribed before the renderer initializes, so selection changes raised during
            // initialization already reach OnRenderViewModelPropertyChanged.
            _renderViewModelPropertyChangedSubscription = RenderViewModel.WeakSubscribe(OnRenderViewModelPropertyChanged);

            await SkiaRenderViewModel.Initialize().ConfigureAwait(true);
        }

        public override async Task Initialize()
        {
            await base.Initialize().ConfigureAwait(false);

            // Built after base initialization and before ProcessStrokes, because ProcessStrokes
            // adds every stroke to this collection.
            _strokesGrouppedByTargets =
                new TestCenterCombineTableViewCollection(_averageService, MeasurementValueService, _parameters,
                    _settingsService, PropertyInfoService);

            // Subclass hook, called once the table collection exists and before the per-target
            // models are built.
            AddReportOverviewModel();

            ProcessStrokes();
        }

        protected virtual void ProcessStrokes()
        {
            // Clears earlier renderer strokes and restarts the chart list.
            // PracticeReportCardModels and ActivityViewModels are only appended to in this method.
            SkiaRenderViewModel.ClearAll();
            ChartList = new List<AvgScoresByTargetChartValue>();

            // Comparing with Targets?.Count is a lifted nullable comparison, which is false when
            // Targets is null, so the loop does not run.
            for (var targetIndex = 0; targetIndex < Targets?.Count; targetIndex++)
            {
                var target = Targets[targetIndex];

                // Example: with eight colour pairs, target index 10 gives colour key 2.
                var colorIndex = targetIndex % _colorsWithGradients.Count;
                var (color, gradient) = GetColor(colorIndex);

                // Must come before AddActivityViewModel, which reads the target Id assigned here.
                AddStrokesToRenderer(target, color);

                AddActivityViewModel(target, color);

                var model = GetTargetShotGroupModel(target, color);
                PracticeReportCardModels.Add(model);

                // Passes the pair as the bottom and top colours of this target's bar.
                ChartList.Add(GetChartValue(model, color, gradient));
            }
        }

        /// <summary>
        /// Protected helper for subclasses. It wraps the bar values and the overall score in a
        /// chart card and inserts it at position 1, so PracticeReportCardModels must already hold
        /// at least one item. The values must also be non-empty, because Min and Max throw on an
        /// empty list.
        /// </summary>
        protected void AddChartData(IList<AvgScoresByTargetChartValue> values, float score)
        {
            // Axis bounds pad the extremes by 10 and snap to a multiple of 10. For values from
            // 47.3 to 82.1, 37.3/10 rounds to 4, giving 40, and 92.1/10 rounds to 9, giving 90.
            // Math.Round uses banker's rounding, so 2.5 becomes 2. The bounds are then clamped to
            // 0..100.
            var minAxis = (int) Math.Round((values.Min(v => v.Value) - 10) / 10f) * 10;
            var maxAxis = (int) Math.Round((values.Max(v => v.Value) + 10) / 10f) * 10;


            var model = new ChartScoresModel
            {
                Data = new QuavitoSkiaChartViewModel
                {
                    SkiaChart = new AvgScoresByTargetChart
                    {
                        Data = new AvgScoresByTargetChartData
                        {
                            Values = values,
                            AverageValue = score
                        },

                        MinValue = Math.Max(minAxis, 0),
                        MaxValue = Math.Min(maxAxis, 100),

                        Precision = 10,
                        YAxisTitle = Strings.PracticeReport_Card_ScoreText,
                        DeviceScale = _platformHelperService.GetDeviceScale(),

                        PrimaryFontPaint = {Typeface = GetFont("Oswald-Medium", _languageService, _platformHelperService)},
                        SecondaryFontPaint = { Typeface = GetFont("Lato-Bold", _languageService, _platformHelperService) },
                        TertiaryFontPaint = { Typeface = GetFont("Lato-Regular", _languageService, _platformHelperService) },
                    }
                }
            };
            PracticeReportCardModels.Insert(1, model);
        }

        /// <summary>
        /// Uses the bundled asset font unless the selected language names a match character. In
        /// that case the default font manager's match for that character replaces it, and fontName
        /// has no effect.
        /// </summary>
        private static SKTypeface GetFont(string fontName, ILanguageService languageService, IPlatformHelperService platformHelperService)
        {
            var typeface = platformHelperService.GetSkiaTypefaceFromAssetFont(fontName);
            if (languageService.CurrentSelectedLanguage.MatchCharacter != null)
            {
                typeface = SKFontManager.Default.MatchCharacter(languageService.CurrentSelectedLanguage.MatchCharacter.Value);
            }
            return typeface;
        }

        private int GetShotCount()
        {
            var shotCount = 0;
            // A null or empty Targets list yields 0 instead of throwing.
            if (NoData)
            {
                return shotCount;
            }
            
            Targets.ForEach(t => shotCount += t.strokes.Count);
            return shotCount;
        }

        /// <summary>
        /// Score and consistency are rounded to one decimal, so 73.46 becomes 73.5. The same
        /// rounding is applied on the activity view model.
        /// </summary>
        private TargetShotGroupModel GetTargetShotGroupModel(TargetsItem target, System.Drawing.Color color)
        {
            return new TargetShotGroupModel
            {
                Color = color,
                ShotCount = target.strokes.Count,
                TargetValue = GetTargetValue(target),
                TargetUnit = GetUnit(target),
                ScoreValue = Math.Round(target.score, 1),
                ConsistencyValue = Math.Round(target.consistency, 1)
            };
        }

        /// <summary>
        /// The bar height is the rounded score, and the label is the target text from
        /// GetTargetValue, such as "100 - 150".
        /// </summary>
        private static AvgScoresByTargetChartValue GetChartValue(TargetShotGroupModel model,
            System.Drawing.Color bottom, System.Drawing.Color top)
        {
            return new AvgScoresByTargetChartValue
            {
                Value = (float) model.ScoreValue,

                Label = model.TargetValue.ToString(System.Globalization.CultureInfo.InvariantCulture),

                ColorBottom = bottom,
                ColorTop = top
            };
        }

        /// <summary>
        /// Each call draws a new Guid that links the renderer group, every stroke wrapper and
        /// target.Id. That Id is what renderer selection reports back.
        /// </summary>
        private void AddStrokesToRenderer(TargetsItem target, System.Drawing.Color color)
        {
            var targetId = Guid.NewGuid();
            // Select is deferred, so wrappers are created and added to the table collection only
            // while the sequence is enumerated, and again on each further enumeration.
            var strokes = target.strokes.Select(s =>
            {
                var strokeWrapper = new TestCenterCombineStrokeWrapper(s.stroke.Measurement, s.stroke, targetId);
                AddStrokeToTableCollection(strokeWrapper);
                return strokeWrapper;
            });
            SkiaRenderViewModel.AddStrokes(targetId, color, strokes);
            target.Id = targetId;
        }

        private void AddStrokeToTableCollection(StrokeWrapper strokeWrapper)
        {
            // The callback gives each item the collection creates its measurement service and the
            // shared parameter list.
            _strokesGrouppedByTargets?.Add(strokeWrapper, item =>
            {
                (item as TableViewItemViewModel).MeasurementValueService = MeasurementValueService;
                (item as TableViewItemViewModel).Parameters = _parameters;
            });
        }

        /// <summary>
        /// Shares the table collection and is keyed by target Id, which AddStrokesToRenderer must
        /// already have set. UpdateStrokeCollection runs after all properties are assigned.
        /// </summary>
        private void AddActivityViewModel(TargetsItem target, System.Drawing.Color color)
        {
            var activityVm = new TestCenterCombineActivityViewModel(color, _strokesGrouppedByTargets, _parameters, PropertyInfoService)
            {
                TargetId = target.Id,
                ShotCount = target.strokes.Count,
                TargetValue = GetTargetValue(target),
                TargetUnit = GetUnit(target),
                ScoreValue = Math.Round(target.score, 1),
                ConsistencyValue = Math.Round(target.consistency, 1)
            };
            activityVm.UpdateStrokeCollection();
            ActivityViewModels.Add(activityVm);
        }

        /// <summary>
        /// Text shown for a target: a distance for Location and Proximity, "low - high" for Range
        /// (100 and 150 give "100 - 150"), the translated drive text for Drive, fixed labels for
        /// putts, and empty for any other type.
        /// </summary>
        private static string GetTargetValue(TargetsItem target)
        {
            switch (target.type)
            {
                case TargetType.Location:
                    return target.distance.ToString();
                case TargetType.Range:
                    return $"{target.distance} - {target.distance2}";
                case TargetType.Drive:
                     return Strings.DriveTileText ?? string.Empty;
                case TargetType.Proximity:
                    return target.distance.ToString();
                case TargetType.OnePutt:
                    return "ONE PUTT";
                case TargetType.TwoPutt:
                    return "TWO PUTT";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only the distance-based types Location, Range and Proximity return the target's unit;
        /// every other type returns null.
        /// </summary>
        private static string GetUnit(TargetsItem target)
        {
            switch (target.type)
            {
                case TargetType.Location:
                case TargetType.Range:
                case TargetType.Proximity:
                    return target.unit;
                case TargetType.Drive:
                case TargetType.OnePutt:
                case TargetType.TwoPutt:
                default:
                    return null;
            }
        }

        /// <summary>
        /// The key must be 0 to 7, which the modulo in ProcessStrokes ensures.
        /// </summary>
        private (System.Drawing.Color First, System.Drawing.Color Second) GetColor(int colorIndex)
        {
            return _colorsWithGradients[colorIndex];
        }

        /// <summary>
        /// Handles selection coming from the renderer. It reacts only to SelectedGroup, clears the
        /// selection for Guid.Empty, and otherwise maps the group Id back to a target index. First
        /// throws if no target has that Id. Passing false keeps the selection from being sent back
        /// to the renderer it came from.
        /// </summary>
        private void OnRenderViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(RenderViewModel.SelectedGroup))
            {
                return;
            }

            var groupId = RenderViewModel.SelectedGroup;

            if (groupId == Guid.Empty)
            {
                SelectedTarget = null;
                return;
            }

            var target = Targets.First(t => t.Id == groupId);
            var index = Targets.IndexOf(target);
            SelectShotGroup(index, false);
        }

        /// <summary>
        /// Null is always allowed, since it means cycle to the next target. An explicit index must
        /// lie within ActivityViewModels, which gets one entry per target.
        /// </summary>
        private bool CanSelectShotGroup(int? currentIndex)
        {
            if (!currentIndex.HasValue)
            {
                return true;
            }

            return currentIndex < ActivityViewModels.Count && currentIndex >= 0;
        }

        private void SelectShotGroup(int? currentIndex)
        {
            SelectShotGroup(currentIndex, true);
        }

        private void SelectShotGroup(int? currentIndex, bool setInRenderViewModel)
        {
            if (Targets.IsNullOrEmpty())
            {
                return;
            }

            // A null index cycles: with nothing selected it gives 0, otherwise the current
            // position plus 1. With three targets and the third selected this gives 3, which is
            // past the end and clears the selection, so repeated taps go 0, 1, 2, none, 0. A
            // target that is not found gives -1 + 1 = 0.
            var newIndex =
                currentIndex ?? (SelectedTarget == null ? 0 : Targets.FindIndex(t => t.Equals(SelectedTarget)) + 1);

            if (newIndex <= Targets.Count - 1)
            {
                // SelectedIndex changes only here; clearing the selection leaves its previous
                // value in place.
                SelectedIndex = newIndex;
                SelectedTarget = Targets[newIndex];
                if (setInRenderViewModel)
                {
                    // Only command-driven selections are pushed to the renderer.
                    RenderViewModel.SetSelectedGroup(SelectedTarget.Id);
                }
            }
            else
            {
                SelectedTarget = null;
                if (setInRenderViewModel)
                {
                    RenderViewModel.SetSelectedGroup(Guid.Empty);
                }
            }
        }
    }
}

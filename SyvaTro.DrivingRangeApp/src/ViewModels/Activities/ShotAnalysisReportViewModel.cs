/*
 * Builds a shot-analysis report from a set of pro strokes. It groups the strokes by a
 * club-and-tags wrapper, gives each group a virtual target, and feeds per-club cards, per-club
 * table view models and a Skia renderer. Prepare must run first: it copies the bay, strokes and
 * date and builds the grouping in LoadUsedClubs, which also rewrites each stroke's Club to its
 * wrapper. Initialize then sets each stroke's Target, calls InitializeModels and draws the
 * strokes. The _strokesGroupedByClub dictionary and the ClubIds map keep one wrapper and one id
 * per group, shared by cards, table rows and renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.Activity;
using static SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;
using SyvaTro.DrivingRangeApp.Models.Reports;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Charts;
using SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using SyvaTro.DrivingRangeApp.UseCases;
using Club = SyvaTro.Api.Range.Abstractions.Models.Club;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    public class ShotAnalysisReportViewModel : ActivityPracticeResultViewModel
    {
        private readonly IClubService _clubService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IsAndroidUseCase _isAndroidUseCase;
        /// <summary>
        /// Filled only by LoadUsedClubs and never cleared there. Lookups with a freshly built
        /// wrapper rely on ProClubWrapper equality to find the key stored for the first stroke of
        /// the group.
        /// </summary>
        private readonly Dictionary<ProClubWrapper, List<ProStrokeWrapper>> _strokesGroupedByClub;
        /// <summary>
        /// "N1" gives one decimal with group separators. For example, 1234.56 shows as "1,234.6"
        /// under an en-US UI culture.
        /// </summary>
        private readonly string _defaultValuesFormat;

        /// <summary>
        /// Holds the concrete renderer so that AddTarget, AddStrokes and ClearAll can be called on
        /// it. Prepare assigns the same instance to the base RenderViewModel.
        /// </summary>
        private ShotAnalysisRendererViewModel SkiaRenderViewModel { get; }

        public ShotAnalysisReportViewModel(
            IQuavitoSceneReaderService sceneReaderService,
            ILogger<ShotAnalysisReportViewModel> logger,
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            IClubService clubService,
            IAverageService averageService,
            IPropertyInfoService propertyInfoService,
            IParameterService parameterService,
            IPlatformHelperService platformHelperService,
            IMeasurementValueService measurementValueService,
            ISettingsService settingService,
            IClubSortingService clubSortingService,
            ISessionService sessionService,
            IActivityReportProvider activityReportService,
            IUnitSystemInfoService unitSystemInfoService,
            IQuavitoImageLoader imageLoader,
            IsAndroidUseCase isAndroidUseCase)
            : base(eventService, navigationService, logger, clubService, averageService, propertyInfoService,
                   parameterService, platformHelperService, measurementValueService, settingService,
                   clubSortingService, activityReportService, unitSystemInfoService, imageLoader, isAndroidUseCase)
        {
            _strokesGroupedByClub = new Dictionary<ProClubWrapper, List<ProStrokeWrapper>>();
            _clubService = clubService;
            _platformHelperService = platformHelperService;
            _isAndroidUseCase = isAndroidUseCase;
            // These assignments replace the injected services that the base constructor received
            // with pro-specific ones. They affect only code that reads these properties after
            // construction.
            Logger = logger;
            PracticeTablePropertyInfoService = new ProTablePropertyInfoService();
            MeasurementValueService = new ProMeasurementValueService(sessionService);
            ParameterService = new ProParameterService();
            // Pro measurements carry no CarryActual: the club cards average their Carry.
            UseCarryActual = false;
            PracticeReportBottomBarModel = new ShotAnalysisBottomBarModel();
            _defaultValuesFormat = "N1";
            SkiaRenderViewModel = new ShotAnalysisRendererViewModel(platformHelperService.GetDeviceScale(), sceneReaderService, imageLoader);
            CloseCommand = new MvxAsyncCommand(DoCloseCommand);
        }

        /// <summary>
        /// A null parameter leaves the view model untouched. In that case Strokes and UsedClubs
        /// stay unset, and the later steps that check for null return early.
        /// </summary>
        public override void Prepare(ActivityPracticeResultParameter parameter)
        {
            if (parameter != null)
            {
                Bay = parameter.Bay;
                BayPosition = Bay.SiteLocation.ToVector3();
                SiteName = Resources.Strings.ShotAnalysisName;
                Strokes = parameter.Strokes;
                ActivityDate = parameter.ActivityDate.LocalDateTime.ToShortDateString();
                RenderViewModel = SkiaRenderViewModel;
                // Must run before SubscribeToEvents and before Initialize, because every later
                // step reads the grouping and the rewritten stroke clubs that LoadUsedClubs
                // produces.
                LoadUsedClubs();
                SubscribeToEvents();
            }
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // The renderer is initialized before InitializeVirtualTargets adds targets to it and
            // before AddStrokesToRenderer clears and fills it.
            await SkiaRenderViewModel.Initialize();
            InitializeVirtualTargets();
            InitializeModels();
            AddStrokesToRenderer();
        }

        /// <summary>
        /// Builds one report card. A null tags array gives an empty tag list, and null strokes give
        /// an empty list with ShotCount 0. Average, consistency and score are rounded to one
        /// decimal, for example 152.47 becomes 152.5.
        /// </summary>
        private BaseClubModel GetClubModel(Club club, double averageValue, double consistencyValue, double score, IEnumerable<ShotDistributionChartData> chartData, IEnumerable<StrokeWrapper> strokes, StrokeTag[] tags)
        {
            var carryPropertyInfo = PropertyInfoService.GetMeasurementPropertyFormatInfo("CarryActual");
            var totalPropertyInfo = PropertyInfoService.GetMeasurementPropertyFormatInfo("Total");
            var clubColor = _clubService.GetColor(club);
            var tagsList = tags?.Select(x => new TagModel(x.value ?? string.Empty, clubColor, Color.White)).ToList() ?? new List<TagModel>();

            var clubModel = new ProClubModel(club)
            {
                Strokes = strokes ?? new List<StrokeWrapper>(),
                ClubName = string.IsNullOrEmpty(club.ShortName) ? club.Name : club.ShortName,
                Color = clubColor,
                ShotCount = strokes?.Count() ?? 0,
                AverageCarryValue = Math.Round(averageValue, 1),
                AverageCarryUnit = carryPropertyInfo.ShortUnit,
                AverageCarryTitle = IsCarry ? Resources.Strings.PracticeReport_Card_AverageCarryText : Resources.Strings.PracticeReport_Card_AverageTotalText,
                ConsistencyValue = Math.Round(consistencyValue, 1),
                ConsistencyUnit = totalPropertyInfo.ShortUnit,
                ScoreValue = Math.Round(score, 1),
                ScoreUnit = string.Empty,
                ShotDistributionChart = new ShotDistributionChart
                {
                    Data = chartData,
                    TypeFace = _platformHelperService.GetSkiaTypefaceFromAssetFont("Oswald-Medium"),
                    TypeFaceNoTargets = _platformHelperService.GetSkiaTypefaceFromAssetFont("Lato-Regular"),
                    DeviceScale = _platformHelperService.GetDeviceScale()
                },
                ExpandOrCollapseCommand = new MvxAsyncCommand<bool>(DoExpandOrCollapseCommand),
                TagModels = tagsList,
                ShowTagsCommand = new MvxAsyncCommand(DoShowTagsCommand)
            };

            return clubModel;
        }

        protected override void PopulateClubViewModelValues(BaseActivityClubViewModel clubViewModel, Api.Measures.IFormattableValue formattableAverageValue, Api.Measures.IFormattableValue formattableConsistencyValue)
        {
            // A null formattable value leaves the numeric fields null and shows "-" as text.
            clubViewModel.ClubAverageValue = formattableAverageValue?.Value;
            clubViewModel.ClubConsistencyValue = formattableConsistencyValue?.Value;
            clubViewModel.ClubAverage = formattableAverageValue?.Value?.ToString(_defaultValuesFormat, global::System.Globalization.CultureInfo.CurrentUICulture) ?? "-";
            clubViewModel.ClubConsistency = formattableConsistencyValue?.Value?.ToString(_defaultValuesFormat, global::System.Globalization.CultureInfo.CurrentUICulture) ?? "-";
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. Clubs that are not
        /// ProClubWrapper produce no card. Each card's average and consistency are read from
        /// ActivityClubViewModels as they stand at enumeration time.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<BaseClubModel> CreateClubModels(List<StrokeWrapper> strokes, bool isNormalized, Vector3 bayPosition)
        {
            if (UsedClubs != null && Strokes != null)
            {
                foreach (var club in UsedClubs)
                {
                    if (club is ProClubWrapper proClubWrapper)
                    {
                        // The indexer throws KeyNotFoundException if a wrapper in UsedClubs was
                        // never added to the grouping.
                        var clubStrokes = _strokesGroupedByClub[proClubWrapper];
                        var (clubAverage, clubConsistency) = ActivityReportService.GetAverageAndConsistencyForClub(proClubWrapper, ActivityClubViewModels);
                        var score = ActivityReportService.GetAverageCombineScore(clubStrokes, DistanceType, isNormalized, bayPosition);
                        // Using the stroke targets relies on each stroke's Target, which
                        // InitializeVirtualTargets sets. Initialize therefore has to run that step
                        // before InitializeModels.
                        var chartData = ActivityReportService.GetShotDistributionChartData(proClubWrapper, Strokes, DistanceType, Bay.SiteLocation.ToVector3(), isNormalized, useAverageBallDistanceAsTarget: false);

                        var clubModel = GetClubModel(club, clubAverage, clubConsistency, score, chartData, clubStrokes, proClubWrapper.Tags);
                        yield return clubModel;
                    }
                }
            }
        }

        /// <summary>
        /// Each club is wrapped in its own try/catch. A club whose lookup or construction throws is
        /// logged as a warning and skipped, and the remaining clubs are still added.
        /// </summary>
        protected override void AddActivityClubViewModels()
        {
            foreach (var club in UsedClubs)
            {
                try
                {
                    if (!(club is ProClubWrapper proClubWrapper))
                    {
                        continue;
                    }

                    var clubColor = _clubService.GetColor(club);
                    var clubStrokes = _strokesGroupedByClub[proClubWrapper];
                    var tagsList = GetTagModels(clubStrokes, clubColor);

                    var clubViewModel = new ProActivityClubViewModel(
                        club, 
                        clubColor, 
                        PracticeTableViewCollection, 
                        Parameters, 
                        _isAndroidUseCase, 
                        PropertyInfoService)
                    {
                        TagModels = tagsList,
                        ShotCount = clubStrokes.Count
                    };
                    // Called after TagModels and ShotCount are set by the object initializer.
                    clubViewModel.UpdateStrokeCollection();

                    ActivityViewModels.Add(clubViewModel);
                }
                catch (Exception e)
                {
                    Logger.LogWarning(e, "Problem occured while adding club viewmodel");
                }
            }
        }

        /// <summary>
        /// Groups by the wrapper that LoadUsedClubs put into each stroke's Club. Strokes still
        /// without a club form one group under a null key and also receive a target.
        /// </summary>
        private void InitializeVirtualTargets()
        {
            if (Strokes == null)
            {
                return;
            }

            var strokesGroupedByClubs = Strokes.GroupBy(s => s.Club);
            foreach (var strokesForClub in strokesGroupedByClubs)
            {
                var virtualTargetPosition = ActivityReportService.GetVirtualTargetPosition(strokesForClub, IsNormalized, DistanceType);
                var target = new Target
                {
                    SiteLocation = new SiteCoordinate
                    {
                        X = virtualTargetPosition.X,
                        Y = virtualTargetPosition.Y,
                        Z = virtualTargetPosition.Z
                    }
                };

                // Every stroke in the group shares this single Target instance, so changing it
                // affects the whole group.
                strokesForClub.ForEach(stroke => stroke.Target = target);
                SkiaRenderViewModel.AddTarget(virtualTargetPosition);
            }
        }

        private void AddStrokesToRenderer()
        {
            if (Strokes.IsNullOrEmpty())
            {
                return;
            }

            // Clearing first keeps a repeated call from drawing each stroke twice.
            SkiaRenderViewModel.ClearAll();
            foreach (var clubStrokesKeyValuePair in _strokesGroupedByClub)
            {
                if (clubStrokesKeyValuePair.Key == null)
                {
                    SkiaRenderViewModel.AddStrokes(Guid.Empty, ColorNoClub, clubStrokesKeyValuePair.Value, false);
                }
                else
                {
                    // The id comes from GetClubId, so the renderer can be matched to the same
                    // group that ClubIds tracks.
                    var clubId = GetClubId(clubStrokesKeyValuePair.Key);
                    var clubColor = _clubService.GetColor(clubStrokesKeyValuePair.Key);
                    SkiaRenderViewModel.AddStrokes(clubId, clubColor, clubStrokesKeyValuePair.Value, IsNormalized);
                }
            }
        }

        private Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }

        private Task DoShowTagsCommand()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Strokes that are not ProStrokeWrapper, or that have no club, are left out of UsedClubs
        /// and the grouping. A pro stroke's group is its club together with its tags, so one club
        /// used with two tag sets gives two entries.
        /// </summary>
        private void LoadUsedClubs()
        {
            UsedClubs = new List<Club>();
            ClubIds.Clear();

            if (Strokes == null)
            {
                return;
            }

            foreach (var stroke in Strokes)
            {
                var club = stroke.Club;
                if (club != null)
                {
                    if (stroke is ProStrokeWrapper proStrokeWrapper)
                    {
                        var proClubWrapper = new ProClubWrapper(club, proStrokeWrapper.Tags);

                        if (!UsedClubs.Contains(proClubWrapper))
                        {
                            // The first stroke of a group creates its GUID. Later strokes of the
                            // same group get their fresh wrapper's Id set to that stored GUID, so
                            // every wrapper of a group carries the same id.
                            var guid = Guid.NewGuid();
                            proClubWrapper.Id = guid.ToString();
                            UsedClubs.Add(proClubWrapper);
                            ClubIds.Add(proClubWrapper, guid);
                            _strokesGroupedByClub.Add(proClubWrapper, new List<ProStrokeWrapper> { proStrokeWrapper });
                        }
                        else
                        {
                            _strokesGroupedByClub[proClubWrapper].Add(proStrokeWrapper);
                            proClubWrapper.Id = ClubIds[proClubWrapper].ToString();
                        }

                        // Replacing the stroke's club with the wrapper is what lets
                        // InitializeVirtualTargets group strokes by wrapper rather than by the raw
                        // club.
                        stroke.Club = proClubWrapper;
                    }
                }
            }
        }

        protected override void PrepareClubsData()
        {
            if (UsedClubs.IsNullOrEmpty())
            {
                return;
            }

            // Keeps the first wrapper of each club Type. For example, two entries of Type A and
            // one of Type B give a count of 2, and the first A entry is the one kept.
            var oneClubPerType = UsedClubs.GroupBy(x => x.Type)
                .Select(x => x.First()).ToList();

            UsedClubCount = Resources.Strings.ActivityPracticeResult_ClubSuffix.TranslateFormat(
                oneClubPerType.Count,
                "count", oneClubPerType.Count.ToString()
            );

            // Only UsedClubs is reordered. The list passed to SetUsedClubs keeps the one-per-type
            // selection in its original order.
            UsedClubs = ClubSortingService.GetOrderedClubsFrom(UsedClubs);
            _clubService.SetUsedClubs(oneClubPerType);
        }

        private List<TagModel> GetTagModels(IEnumerable<StrokeWrapper> strokes, Color clubColor)
        {
            return GetTags(strokes)
                .Select(tag => new TagModel(tag?.value ?? string.Empty, clubColor, Color.White))
                .ToList();
        }

        /// <summary>
        /// Cast throws InvalidCastException if any element is not a ProStrokeWrapper. Tags are
        /// deduplicated by value and the first one is kept, so two tags with the same value yield a
        /// single tag.
        /// </summary>
        private IEnumerable<StrokeTag> GetTags(IEnumerable<StrokeWrapper> strokeWrappers)
        {
            return strokeWrappers
                .Cast<ProStrokeWrapper>()
                .Where(x => x.Tags != null)
                .SelectMany(x => x.Tags)
                .GroupBy(x => x.value)
                .Select(x => x.First());
        }
    }
}

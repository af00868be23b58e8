/*
 * Builds the report screen for a combine test activity. Prepare takes the CombineTestActivity from
 * the navigation parameter. It then derives the title suffix and the unit-specific services from
 * the first target's unit, and only after that hands over to base preparation. The overview card
 * shows the combine score and the estimated handicap, and the same score serves as the chart
 * average. All reads of the activity use null-conditional access, so a parameter holding another
 * activity type gives a score of 0, no title unit, and whatever unit system the mapper returns for
 * a null unit.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities {
    public class CombineReportViewModel : TestCenterCombineReportViewModel {
        private CombineTestActivity _combineItem;

        /// <summary>
        /// Null when no combine activity was prepared or it carries no test result.
        /// </summary>
        protected override List<TargetsItem> Targets => _combineItem?.testResult?.targets;

        public CombineReportViewModel(
        SyvaTro.AppCore.Services.Interfaces.IQuavitoSceneReaderService sceneReaderService,
        Microsoft.Extensions.Logging.ILogger<CombineReportViewModel> logger,
        AppCore.Services.Interfaces.IQuavitoEventService eventService,
        MvvmCross.Navigation.IMvxNavigationService navigationService,
        Services.Interfaces.ISettingsService settingService,
        Services.Interfaces.ISessionService sessionService,
        Services.Interfaces.IAverageService averageService,
        Services.Interfaces.IPlatformHelperService platformHelperService,
        Services.Interfaces.ILanguageService languageService,
        AppCore.ImageLoading.IQuavitoImageLoader imageLoader)
        : base(sceneReaderService, logger, eventService, navigationService, settingService, sessionService, averageService, platformHelperService, languageService, imageLoader) {
        }

        public override void Prepare(ActivityPracticeResultParameter parameter) {
            // A parameter of any other activity type leaves the field null, so later reads fall
            // back to zeros and empty text.
            _combineItem = parameter?.PlayerActivity as CombineTestActivity;
            SiteName = Resources.Strings.ActivityList_Combine + GetReportUnit();
            // These steps come before base.Prepare, so the activity field and the unit services
            // are already set when base preparation runs.
            SetUnitSystem();
            base.Prepare(parameter);
        }

        /// <summary>
        /// The score falls back to 0 when there is no activity, and GetEstimatedHandicap formats
        /// the handicap.
        /// </summary>
        protected override void AddReportOverviewModel() => PracticeReportCardModels.Add(
                new Models.Activity.PracticeReportCard.OverviewValuesModel {
                    OverviewItems = new List<KeyValuePair<string, string>> {
                        new KeyValuePair<string, string>(Resources.Strings.CombineReportScoreHeader, $"{_combineItem?.score ?? 0}"),
                        new KeyValuePair<string, string>(Resources.Strings.CombineReportEstimatedHCPHeader, GetEstimatedHandicap()),
                    }
                }
            );

        /// <summary>
        /// Adds the chart of the targets' scores that base processing collected, with the combine
        /// score as its average.
        /// </summary>
        protected override void ProcessStrokes() {
            base.ProcessStrokes();
            // The chart is added only when base processing produced at least one entry.
            if (!ChartList.IsNullOrEmpty()) {
                AddChartData(ChartList, _combineItem?.score ?? 0);
            }
        }

        private string GetEstimatedHandicap() {
            // Rounds to one decimal, so 3.46 becomes 3.5 and a missing value becomes 0.
            var estimatedHandicap = (float)System.Math.Round(_combineItem?.testResult?.estimatedHcp ?? 0, 1);
            // Negative handicaps are shown with a plus sign, so -2.3 reads as "+2.3". Zero and
            // positive values print unchanged.
            return estimatedHandicap < 0 ? $"+{System.MathF.Abs(estimatedHandicap)}" : $"{estimatedHandicap}";
        }

        private string GetReportUnit() {
            // Takes the first target's unit; a missing or empty targets list gives no unit.
            var unit = _combineItem?.testResult?.targets?.FirstOrDefault()?.unit;
            // With a first-target unit of "yd", the title becomes the combine label followed by "
            // - yd".
            return unit.IsNullOrEmpty() ? string.Empty : " - " + unit;
        }

        private void SetUnitSystem() {
            // Uses the same first-target unit as the title, so the title and the measurement
            // formatting agree.
            var unitSystem = Mappers.UnitSystemInfoServiceMapper.GetUnitSystemFrom(_combineItem?.testResult?.targets?.FirstOrDefault()?.unit);
            PropertyInfoService = new Practice.Table.ProTablePropertyInfoService(unitSystem);
            MeasurementValueService = new Services.ProMeasurementValueService(SessionService, unitSystem);
        }
    }
}

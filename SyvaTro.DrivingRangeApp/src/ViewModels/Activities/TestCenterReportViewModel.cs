/*
 * Builds the report screen for a test center activity. Prepare takes the TestActivity from the
 * navigation parameter, derives the title suffix and unit-specific services from its first
 * target's unit, and then runs base preparation. The overview card shows only the average score,
 * which is also used as the chart average once base processing has filled ChartList. A parameter
 * holding another activity type leaves the item null, so the score reads 0 and the title gets no
 * unit.
 */
using System.Collections.Generic;
using System.Linq;
using SyvaTro.Api.Range.Gql;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities {
    public class TestCenterReportViewModel : TestCenterCombineReportViewModel {
        private TestActivity _testItem;

        /// <summary>
        /// Null when no test activity was prepared or it carries no test result.
        /// </summary>
        protected override List<TargetsItem> Targets => _testItem?.testResult?.targets;

        public TestCenterReportViewModel(
        SyvaTro.AppCore.Services.Interfaces.IQuavitoSceneReaderService sceneReaderService,
        Microsoft.Extensions.Logging.ILogger<TestCenterReportViewModel> logger,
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
            // Any other activity type leaves the field null, and later reads fall back to
            // defaults.
            _testItem = parameter?.PlayerActivity as TestActivity;
            SiteName = Resources.Strings.ActivityList_TestCenter + GetReportUnit();
            // Runs before base.Prepare, so the unit services already exist when base preparation
            // runs.
            SetUnitSystem();
            base.Prepare(parameter);
        }

        /// <summary>
        /// The average score falls back to 0 when there is no activity.
        /// </summary>
        protected override void AddReportOverviewModel() => PracticeReportCardModels.Add(
                new Models.Activity.PracticeReportCard.OverviewValuesModel {
                    OverviewItems = new List<KeyValuePair<string, string>> {
                        new KeyValuePair<string, string>(Resources.Strings.TestCenterReport_ScoreTitle, $"{_testItem?.avgScore ?? 0}")
                    }
                }
            );

        /// <summary>
        /// Adds the chart of the targets' scores that base processing collected, with the average
        /// score as its average.
        /// </summary>
        protected override void ProcessStrokes() {
            base.ProcessStrokes();
            // The chart is added only when base processing produced entries.
            if (!ChartList.IsNullOrEmpty()) {
                AddChartData(ChartList, _testItem?.avgScore ?? 0);
            }
        }

        private string GetReportUnit() {
            // A null or empty targets list yields no unit suffix.
            var unit = _testItem?.testResult?.targets?.FirstOrDefault()?.unit;
            // With a first-target unit of "m", the title becomes the test center label followed by
            // " - m".
            return unit.IsNullOrEmpty() ? string.Empty : " - " + unit;
        }

        private void SetUnitSystem() {
            // Uses the same first-target unit as the title suffix, so the title and the table
            // formatting agree.
            var unitSystem = Mappers.UnitSystemInfoServiceMapper.GetUnitSystemFrom(_testItem?.testResult?.targets?.FirstOrDefault()?.unit);
            PropertyInfoService = new Practice.Table.ProTablePropertyInfoService(unitSystem);
            MeasurementValueService = new Services.ProMeasurementValueService(SessionService, unitSystem);
        }
    }
}

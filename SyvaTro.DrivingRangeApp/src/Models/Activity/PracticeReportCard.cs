/*
 * Defines the card models a practice report is built from: header, overview values, score chart,
 * club, pro club, target shot group, gapping and tendency. The header, overview, chart, gapping
 * and tendency cards implement IPracticeReportCardModel and get a new random Id per instance.
 * Setters that use SetProperty raise change notifications for bound views, while plain
 * auto-properties do not. GappingModel builds its description from the unit service and takes its
 * average metric from the first ClubGapping. Each ClubGapping copies its data from a club model
 * through FromClubModel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Translation;
using SyvaTro.DrivingRangeApp.Models.Reports;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Club = SyvaTro.Api.Range.Abstractions.Models.Club;

namespace SyvaTro.DrivingRangeApp.Models.Activity
{
    public enum PracticeReportDistanceType
    {
        Carry,
        Total
    }

    public class PracticeReportCard
    {
        public class HeaderModel : MvxNotifyPropertyChanged, IPracticeReportCardModel
        {
            /// <summary>
            /// Takes the first 8 bytes of a new Guid as a full 64-bit value.
            /// </summary>
            public long Id { get; } =
                BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);

            private string _expandCollapseAllText;

            /// <summary>
            /// These are plain auto-properties with no change notification, unlike
            /// ExpandCollapseAllText. Later assignments are not announced to bound views.
            /// </summary>
            public string TitleText { get; set; }
            public bool IsExpandCollapseAllTextVisible { get; set; }
            public IMvxAsyncCommand<Type> ExpandOrCollapseAllCommand { get; set; }

            public string ExpandCollapseAllText
            {
                get => _expandCollapseAllText;
                set => this.SetProperty(ref _expandCollapseAllText, value);
            }
        }

        public class OverviewValuesModel : MvxNotifyPropertyChanged, IPracticeReportCardModel
        {
            private List<KeyValuePair<string, string>> _overviewItems;

            /// <summary>
            /// GetHashCode yields a 32-bit int widened to long, so this Id spans a narrower range
            /// than the Guid-byte Ids.
            /// </summary>
            public long Id { get; } = Guid.NewGuid().GetHashCode();

            public List<KeyValuePair<string, string>> OverviewItems
            {
                get => _overviewItems;
                set => SetProperty(ref _overviewItems, value);
            }
        }

        /// <summary>
        /// This card does not notify, so replacing Data after binding raises no change.
        /// </summary>
        public class ChartScoresModel : IPracticeReportCardModel
        {
            public long Id { get; } = Guid.NewGuid().GetHashCode();

            public QuavitoSkiaChartViewModel Data { get; set; }
        }

        /// <summary>
        /// Adds nothing to BaseClubModel; the club is passed straight to the base constructor.
        /// </summary>
        public class ClubModel : BaseClubModel
        {
            public ClubModel(Club club)
                : base(club)
            {
            }
        }

        public class ProClubModel : BaseClubModel
        {
            /// <summary>
            /// TagModels raises change notifications, but ShowTagsCommand is a plain property.
            /// </summary>
            private List<TagModel> _tagModels;

            public ProClubModel(Club club)
                : base(club)
            {
            }

            public IMvxAsyncCommand ShowTagsCommand { get; set; }
            public List<TagModel> TagModels
            {
                get => _tagModels;
                set => SetProperty(ref _tagModels, value);
            }
        }

        public class TargetShotGroupModel : BaseShotGroupModel
        {
            /// <summary>
            /// The title starts with a localized default, while value and unit stay null until set.
            /// </summary>
            private string _targetTitle = Strings.CombineTestCenter_TargetShotGroup_TargetTitle;
            private string _targetValue;
            private string _targetUnit;
            public string TargetTitle
            {
                get => _targetTitle;
                set => SetProperty(ref _targetTitle, value);
            }

            public string TargetValue
            {
                get => _targetValue;
                set => SetProperty(ref _targetValue, value);
            }

            public string TargetUnit
            {
                get => _targetUnit;
                set => SetProperty(ref _targetUnit, value);
            }
        }

        public class GappingModel : MvxNotifyPropertyChanged, IPracticeReportCardModel
        {
            private List<ClubGapping> _clubsGappings;

            public long Id { get; } =
                BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);

            public string GappingDescription { get; }
            public string GappingAverageTitle => Strings.PracticeReport_Gapping_AverageTitle;
            public string GappingLegendText => Strings.PracticeReport_Gapping_LegendText;

            /// <summary>
            /// Filled in by the ClubsGappings setter; it raises no notification of its own.
            /// </summary>
            public string GappingAverageMetric { get; set; }

            public GappingModel(IUnitSystemInfoService unitSystemInfoService)
            {
                // The lower and upper bounds are 8 and 12 meters converted to the current unit and
                // truncated to int. For example, if the service converts to yards, 8 m (about 8.75
                // yd) gives 8 and 12 m (about 13.12 yd) gives 13. The unit word is meters only for
                // DistanceUnit.Meter and yards otherwise.
                GappingDescription = Strings.PracticeReport_Gapping_Description.TranslateFormat(new[]
                    {
                        "lower", ((int)unitSystemInfoService.ConvertMetersToCurrentUnit(8)).ToString(),
                        "upper", ((int)unitSystemInfoService.ConvertMetersToCurrentUnit(12)).ToString(),
                        "unit", unitSystemInfoService.CurrentDistanceUnit == DistanceUnit.Meter
                            ? Strings.PracticeReport_Gapping_Meters
                            : Strings.PracticeReport_Gapping_Yards
                    }
                );
            }

            public List<ClubGapping> ClubsGappings
            {
                get => _clubsGappings;
                set
                {
                    SetProperty(ref _clubsGappings, value);
                    // Runs even when SetProperty reports no change. A null or empty list leaves
                    // the metric null, and otherwise the first entry's metric stands for the whole
                    // list.
                    GappingAverageMetric = _clubsGappings?.FirstOrDefault()?.ClubAverageMetric;
                }
            }

            public class ClubGapping : MvxNotifyPropertyChanged
            {
                public ClubGapping(BaseClubModel clubModel)
                {
                    // Copies the club's fields on construction. A null club leaves every field at
                    // its default, because FromClubModel returns early.
                    ActivityReportExtensions.FromClubModel(this, clubModel);
                }

                private string _clubName;
                private int _clubAverage;
                private string _clubAverageMetric;
                private int _gappingValue;
                private Color _clubColor;

                public string ClubName
                {
                    get => _clubName;
                    set => SetProperty(ref _clubName, value);
                }

                public int ClubAverage
                {
                    get => _clubAverage;
                    set
                    {
                        // ClubAverageText is derived from ClubAverage, so its change is raised
                        // only when the value actually changed. The metric setter raises it as
                        // well.
                        if (SetProperty(ref _clubAverage, value))
                        {
                            RaisePropertyChanged(nameof(ClubAverageText));
                        }
                    }
                }

                public string ClubAverageMetric
                {
                    get => _clubAverageMetric;
                    set
                    {
                        if (SetProperty(ref _clubAverageMetric, value))
                        {
                            RaisePropertyChanged(nameof(ClubAverageText));
                        }
                    }
                }

                /// <summary>
                /// Formats the integer average with no unit. For example, 152 gives "152".
                /// </summary>
                public string ClubAverageText => $"{ClubAverage}";

                public int GappingValue
                {
                    get => _gappingValue;
                    set => SetProperty(ref _gappingValue, value);
                }

                public Color ClubColor
                {
                    get => _clubColor;
                    set => SetProperty(ref _clubColor, value);
                }
            }
        }

        public class TendencyModel : MvxNotifyPropertyChanged, IPracticeReportCardModel
        {
            public long Id { get; } =
                BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0);

            public string SideViewTitle => Strings.PracticeReport_Tendency_SideViewTitle;
            public string TopViewTitle => Strings.PracticeReport_Tendency_TopViewTitle;
            public string AverageHeightTitle => Strings.PracticeReport_Tendency_AverageHeightTitle;
            public string Trajectory => "Mid trajectory";
            public string AverageCurveTitle => Strings.PracticeReport_Tendency_AverageCurveTitle;
            public string AverageCurveDirection => "Right to left";
            public string AverageStartTitle => Strings.PracticeReport_Tendency_AverageStartTitle;
            public string AverageStartDirection => "Right";

            /// <summary>
            /// These raise no change notification, so later assignments are not pushed to bound
            /// views.
            /// </summary>
            public float AverageHeightValue { get; set; }
            public string AverageHeightMetric { get; set; }
            public float AverageCurveValue { get; set; }
            public string AverageCurveMetric { get; set; }
            public float AverageStartValue { get; set; }
            public string AverageStartMetric { get; set; }
        }
    }
}

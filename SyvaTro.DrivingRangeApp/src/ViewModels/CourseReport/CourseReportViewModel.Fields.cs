/*
 * Holds the course report's injected services, its course totals (par and total distance), the
 * selected hole and scorecard column indexes, and its child view models. The child view models are
 * get-only, so each is set once in construction and stays the same instance afterwards.
 */
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Gql;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.ScoreCard;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport
{
    /// <summary>
    /// The services, course totals, selection state and child view models of the course report.
    /// </summary>
    public partial class CourseReportViewModel
    {
        /// <summary>
        /// The category of this logger's entries comes from the generic argument,
        /// CourseReportViewModel.
        /// </summary>
        private readonly ILogger<CourseReportViewModel> _logger;
        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly IPropertyInfoService _propertyInfoService;
        private readonly IClubService _clubService;
        private readonly IQuavitoImageLoader _imageLoader;
        private int _coursePar;
        private int _courseTotalDistance;
        private int _selectedHoleIndex;
        private int _selectedScorecardColumnIndex;

        /// <summary>
        /// Only code inside this class can change the count; other code can only read it.
        /// </summary>
        public int ScorecardColumnsCount { get; private set; }
        public CourseReportRenderViewModel RenderViewModel { get; }
        public ScorecardViewModel ScoreCardViewModel { get; }
        public PlayersColumnViewModel PlayersColumnViewModel { get; }
        public TotalScoreColumnViewModel TotalScoreColumnViewModel { get; }

        public partial class NavigationParameters
        {
            /// <summary>
            /// Get-only, so it can be set only by this type's constructor or initializer.
            /// </summary>
            public CoursePlayActivity Activity { get; }
        }
    }
}

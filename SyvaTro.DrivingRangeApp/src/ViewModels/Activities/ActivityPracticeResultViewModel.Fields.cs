/*
 * Holds the state of the practice result screen. It keeps the injected services, the club list and
 * the selected club, the normalise and club-group flags, the parameter list and two subscriptions.
 * Get-only members can be set only in a constructor. Services behind protected setters can be
 * swapped by subclasses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using MvvmCross.Commands;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using static SyvaTro.DrivingRangeApp.Models.Activity.PracticeReportCard;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities
{
    /// <summary>
    /// The services, state and child models the practice result screen is built from.
    /// </summary>
    public partial class ActivityPracticeResultViewModel
    {
        private readonly IClubService _clubService;
        private readonly IAverageService _averageService;
        private readonly ISettingsService _settingService;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IUnitSystemInfoService _unitSystemInfoService;
        private readonly IQuavitoImageLoader _imageLoader;
        private readonly IsAndroidUseCase _isAndroidUseCase;
        private string _usedClubCount;
        /// <summary>
        /// The list of clubs kept for the screen.
        /// </summary>
        private List<Club> _usedClubs;
        private Club _selectedClub;
        private bool _isNormalized;
        private bool _isClubGroupExpanded;
        private IReadOnlyList<TMParameter> _parameters;
        /// <summary>
        /// Both subscriptions are kept as IDisposable so they can be ended later. Disposing one
        /// stops its callbacks from reaching this view model.
        /// </summary>
        private IDisposable _renderViewModelPropertyChangedSubscription;
        private IDisposable _bottomBarSubscription;

        protected ILogger Logger { get; set; }
        protected IPropertyInfoService PropertyInfoService { get; set; }
        protected IMeasurementValueService MeasurementValueService { get; set; }
        protected IParameterService ParameterService { get; set; }
        protected IClubSortingService ClubSortingService { get; }
        protected IActivityReportProvider ActivityReportService { get; }
        /// <summary>
        /// Keys are compared with Club equality. If the keys are ProClubWrapper instances, two
        /// wrappers with the same name, type and tags share one Guid.
        /// </summary>
        protected Dictionary<Club, Guid> ClubIds { get; }
        protected bool UseCarryActual { get; set; }

        /// <summary>
        /// This is kept apart from PropertyInfoService, so the table can use a different property
        /// source than the rest of the screen.
        /// </summary>
        public IPropertyInfoService PracticeTablePropertyInfoService { get; protected set; }
        public PracticeTableViewCollection PracticeTableViewCollection { get; protected set; }
        public HeaderModel PracticeReportCardHeaderModel { get; }
        public IMvxAsyncCommand<IPracticeReportCardModel> ExpandOrCollapseItemCommand { get; }
    }
}

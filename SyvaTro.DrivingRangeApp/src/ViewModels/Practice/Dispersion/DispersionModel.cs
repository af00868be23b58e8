/*
 * Drives the top-down dispersion practice view. It owns a dispersion course model and a stroke
 * collection manager that is handed the same rendering. Measurements, deletions, reloads and
 * animation-completion events are passed to the manager on the main thread, while live trajectory
 * updates go straight to the course model. A change to the normalized setting is held back while
 * any live trajectory runs, and it is applied when the next total-distance animation completes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Dispersion
{
    public class DispersionModel : BasePracticeSkiaViewModel<PracticeDispersionCourseModel>, IPracticeView
    {
        private readonly ITrajectoryService _trajectoryService;
        private readonly ISettingsService _settingsService;
        private readonly IMeasurementValueService _measurementValueService;
        private readonly IUnitSystemInfoService _unitService;

        private readonly bool _showDistanceMarkers = true;
        /// <summary>
        /// Set when a normalization change arrives while a live trajectory runs, and cleared only
        /// after the total-animation handler applies it.
        /// </summary>
        private bool _normalizeOnTrajectoryEnding;

        public StrokeCollectionManager StrokeCollectionManager { get; }
        /// <summary>
        /// Used only by ReloadStrokes, where it wraps the call that posts the reload to the main
        /// thread.
        /// </summary>
        private object _lock = new object();
        public DispersionModel(IUnitSystemInfoService unitService, IMeasurementValueService measurementValueService, IClubService clubService, ICourseService courseService, IAverageService averageService, ISettingsService settingsService, ILogger logger, ITrajectoryService trajectoryService) : base()
        {
            _trajectoryService = trajectoryService;
            _settingsService = settingsService;
            _measurementValueService = measurementValueService;
            _unitService = unitService;
            // The course model must exist before the manager is built, because the manager
            // receives CourseModel.Rendering.
            CourseModel = new PracticeDispersionCourseModel(new DispersionRendering(logger) { DebugName = "Practice Dispersion" }, courseService);
            // The initial Normalized value comes from the settings service. Total is true, and
            // that same flag is read from these settings and passed to the course model on every
            // measurement.
            var settings = new StrokeCollectionSettings
            {
                GroupBy = StrokeCollectionGroupingSettings.PracticeDispersionView,
                Normalized = settingsService.Normalized,
                Total = true,
                AddBallDrawingsOnForegroundLayer = true,
                UseSkiaBallDrawings = true,
                ShowFinalTrajectory = true
            };
            StrokeCollectionManager = new StrokeCollectionManager(averageService, clubService, CourseModel.Rendering, settings);
        }

        public PracticeViewTypes PracticeViewType => PracticeViewTypes.TopView;

        public void InitializeView(Bay bay = null, string viewId = null)
        {
            CourseModel.InitializeView(bay, viewId);
            SetupDistanceMarker();
        }

        public void OnMeasurement(StrokeWrapper stroke)
        {
            // The course model is updated on the calling thread, and only the manager's update is
            // posted to the main thread.
            CourseModel.OnMeasurement(stroke, StrokeCollectionManager.Settings.Total);
            InvokeOnMainThread(() => StrokeCollectionManager.OnMeasurement(stroke));
        }

        /// <summary>
        /// Applies the value held by the settings service, not a passed-in flag. It writes that
        /// value into the manager's settings and hands them back through UpdateSettings.
        /// </summary>
        private void UpdateNormalizedState()
        {
            var settings = StrokeCollectionManager.Settings;
            settings.Normalized = _settingsService.Normalized;
            StrokeCollectionManager.UpdateSettings(settings);
        }

        /// <summary>
        /// The argument only decides whether anything happens. For example, with the manager at
        /// false and isNormalized true while a live trajectory runs, only the deferral flag is set.
        /// With no trajectory running, UpdateNormalizedState copies the settings service value
        /// instead.
        /// </summary>
        public void SetNormalizedState(bool isNormalized)
        {
            InvokeOnMainThread(() =>
            {
                if (StrokeCollectionManager.Settings.Normalized == isNormalized) return;
                if (_trajectoryService.IsAnyLiveTrajectoryRunning)
                {
                    _normalizeOnTrajectoryEnding = true;
                    return;
                }
                UpdateNormalizedState();
            });
        }

        public void UpdateLiveTrajectory(LiveTrajectory liveTrajectory)
        {
            CourseModel.UpdateLiveTrajectory(liveTrajectory);
        }

        public void AddLiveTrajectory(LiveTrajectory liveTrajectory, DateTime startTime)
        {
            CourseModel.AddLiveTrajectory(liveTrajectory, startTime);
        }

        /// <summary>
        /// The manager handles the finished stroke first. Any deferred normalization change is then
        /// applied and the flag reset, so at most one pending change is held.
        /// </summary>
        public void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
        {
            InvokeOnMainThread(() =>
            {
                StrokeCollectionManager.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);
                if (_normalizeOnTrajectoryEnding)
                {
                    UpdateNormalizedState();
                    _normalizeOnTrajectoryEnding = false;
                }
            });
        }

        public void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
        {
            InvokeOnMainThread(() => StrokeCollectionManager.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke));
        }

        public void OnStrokeDeleted(Guid strokeId)
        {
            InvokeOnMainThread(() => StrokeCollectionManager.OnRemoveStroke(strokeId));
        }

        public void ReloadStrokes(IReadOnlyList<StrokeWrapper> strokes)
        {
            lock (_lock)
                InvokeOnMainThread(() => StrokeCollectionManager.OnReload(strokes));
        }

        /// <summary>
        /// Distance markers depend on the unit system, so they are rebuilt after the base class
        /// handles the unit change.
        /// </summary>
        public override void OnUnitsChanged()
        {
            base.OnUnitsChanged();
            SetupDistanceMarker();
        }

        /// <summary>
        /// _showDistanceMarkers is readonly and initialized to true, so the check passes on every
        /// call. The setup runs on the main thread with the rendering cast using as, which gives
        /// null when the rendering is not a CourseRendering.
        /// </summary>
        private void SetupDistanceMarker()
        {
            if (_showDistanceMarkers)
            {
                InvokeOnMainThread(() => CourseHelper.SetupDistanceMarker(_measurementValueService, _unitService, CourseModel.Rendering as CourseRendering));
            }
        }

        /// <summary>
        /// The base class is disposed first. The null-conditional calls then skip any member that
        /// was never assigned.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                CourseModel?.Dispose();
                StrokeCollectionManager?.Dispose();
            }
        }
    }
}

/*
 * Practice trajectory view model. A TrajectoryCourseModel draws live ball flights, and a
 * StrokeCollectionManager that shares the same rendering keeps the drawn strokes together with
 * their grouping, total and normalization settings. Live trajectory calls and OnMeasurement reach
 * the course model directly, while changes to the stroke collection are posted to the main thread.
 * A normalization change that arrives while a live trajectory is running waits until a stroke's
 * total animation completes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using SyvaTro.Api.Measures.Units;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Models.Trajectories;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderings;
using Strings = SyvaTro.DrivingRangeApp.Resources.Strings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.Trajectory
{
	public class TrajectoryModel : BasePracticeSkiaViewModel<TrajectoryCourseModel>, IPracticeView
	{
		private readonly StrokeCollectionManager _strokeCollectionManager;
		private readonly ITrajectoryService _trajectoryService;
		private readonly ISettingsService _settingsService;
		/// <summary>
		/// Set when a normalization change is deferred because a live trajectory is running, and
		/// cleared after the change has been applied.
		/// </summary>
		private bool _normalizeOnTrajectoryEnding;
		private bool _isDisposed;

		public StrokeWrapper CurrentStroke { get; private set; }
		private readonly object _lock = new object();

		public TrajectoryModel(IAverageService averageService, ICourseService courseService, IClubService clubService, ISettingsService settingsService, ILogger logger, ITrajectoryService trajectoryService)
			: base()
		{
			_trajectoryService = trajectoryService;
			_settingsService = settingsService;
			CourseModel = new TrajectoryCourseModel(new TrajectoryRendering(logger), courseService);
			CourseModel.Rendering.DebugName = "Practice Trajectory";
			// Normalized starts from the user setting. Total starts as true and can be changed
			// later through UpdateDistanceType.
			var settings = new StrokeCollectionSettings
			{
				GroupBy = StrokeCollectionGroupingSettings.PracticeTrajectoryView,
				Total = true,
				Normalized = _settingsService.Normalized,
				ShowDispersionEllipse = false,
				AddBallDrawingsOnForegroundLayer = true,
				UseSkiaBallDrawings = true,
				ShowFinalTrajectory = true
			};
			// The manager draws into CourseModel.Rendering, so CourseModel has to exist before
			// this line.
			_strokeCollectionManager = new StrokeCollectionManager(averageService, clubService, CourseModel.Rendering, settings);
		}

		public void UpdateStrokeCollectionSettings(StrokeCollectionSettings strokeCollectionSettings)
		{
			_strokeCollectionManager.UpdateSettings(strokeCollectionSettings);
		}

		public PracticeViewTypes PracticeViewType => PracticeViewTypes.Trajectory;

		public void InitializeView(Bay bay)
		{
			CourseModel.InitializeView(bay);
		}

		public void UpdateLiveTrajectory(LiveTrajectory liveTrajectory)
		{
			CourseModel.UpdateLiveTrajectory(liveTrajectory);
		}

		public void AddLiveTrajectory(LiveTrajectory liveTrajectory, DateTime startTime)
		{
			CourseModel.AddLiveTrajectory(liveTrajectory, startTime);
		}

		public void OnMeasurement(StrokeWrapper stroke)
		{
			// The course model is updated on the calling thread with the current Total flag, while
			// the collection update is posted to the main thread.
			CourseModel.OnMeasurement(stroke, _strokeCollectionManager.Settings.Total);
			CurrentStroke = stroke;
			InvokeOnMainThread(() =>
				{
					_strokeCollectionManager.OnMeasurement(stroke);
				});
		}


		public void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
		{
			InvokeOnMainThread(() =>
			{
				_strokeCollectionManager.OnLiveTrajectoryCarryAnimationCompletedEvent(stroke);
			});
		}

		public void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
		{
			InvokeOnMainThread(() =>
				{
					_strokeCollectionManager.OnLiveTrajectoryTotalAnimationCompletedEvent(stroke);
					if (_normalizeOnTrajectoryEnding)
					{
						// Applies a normalization change that NormalizedState deferred, and clears
						// the flag only after it has run.
						UpdateNormalizedState();
						_normalizeOnTrajectoryEnding = false;
					}
				});
		}

		public void ReloadStrokes(IReadOnlyList<StrokeWrapper> strokes)
		{
			lock (_lock)
			{
				InvokeOnMainThread(() =>
				{
					_strokeCollectionManager.OnReload(strokes);
				});
			}
		}

		public void OnCurrentStrokeDeleted()
		{
			CurrentStroke = null;
		}

		public void OnStrokeDeleted(Guid strokeId)
		{
			InvokeOnMainThread(() =>
				{
					_strokeCollectionManager.OnRemoveStroke(strokeId);
				});
		}

		void UpdateNormalizedState()
		{
			var settings = _strokeCollectionManager.Settings;
			// The target value is read from the settings service and not from an argument, so a
			// deferred change applies whatever the setting is when the animation ends.
			if (settings.Normalized == _settingsService.Normalized)
			{
				return;
			}
			settings.Normalized = _settingsService.Normalized;
			_strokeCollectionManager.UpdateSettings(settings);
		}

		public void NormalizedState(bool isNormalized)
		{
			InvokeOnMainThread(() =>
				{
					// Nothing happens when the manager already has the requested state. Otherwise
					// the change is applied now or deferred until the running live trajectory
					// ends, and in both cases the value applied is read from the settings service.
					if (_strokeCollectionManager.Settings.Normalized == isNormalized)
					{
						return;
					}
					if (_trajectoryService.IsAnyLiveTrajectoryRunning)
					{
						_normalizeOnTrajectoryEnding = true;
					}
					else
					{
						UpdateNormalizedState();
					}
				});
		}

		public void UpdateDistanceType(bool total)
		{
			// Unlike most updates here, this runs on the calling thread. It writes Total into the
			// current settings and passes them back through UpdateSettings.
			var settings = _strokeCollectionManager.Settings;
			settings.Total = total;
			_strokeCollectionManager.UpdateSettings(settings);
		}

		public void RemoveAllBallDrawings()
		{
			_strokeCollectionManager.RemoveAllBallDrawings();
		}

		protected override void Dispose(bool disposing)
		{
			// Repeated calls return early. The course model and the manager are disposed only when
			// disposing is true, and the base class is disposed last.
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
			{
				CourseModel?.Dispose();
				_strokeCollectionManager?.Dispose();
			}

			_isDisposed = true;
			base.Dispose(disposing);
		}
	}
}

/*
 * Keeps an ordered collection of strokes and mirrors it onto a course rendering as ball overlays,
 * trajectories and dispersion ellipses. Strokes come in through AddStroke, the animation-completed
 * handlers, OnReload and OnRemoveStroke, and those methods only change the collection. Drawing
 * happens in OnStrokeCollectionChanged, which the collection raises on each change. Added strokes
 * are drawn by AddBallByGrouping, a removal deletes the overlays carrying that stroke's id, and
 * any other action wipes all ball drawings. Every change then calls UpdateDispersionEllipse.
 * UpdateSettings swaps the settings and replays the current strokes through OnReload.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Numerics;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;
using SyvaTro.DrivingRangeApp.Skia.Renderings;

namespace SyvaTro.DrivingRangeApp.Models.Strokes
{
	public class StrokeCollectionManager : IDisposable
	{
		private readonly IAverageService? _averageService;
		private readonly IClubService? _clubService;
		/// <summary>
		/// Items are StrokeLeaf objects whose ReferenceItem is the StrokeWrapper. Setup subscribes
		/// to its CollectionChanged event, and Dispose unsubscribes.
		/// </summary>
		private readonly OrderedStrokeCollection _strokeCollection = new();

		private ICourseRendering? CourseRendering { get; set; }
		public StrokeCollectionSettings Settings { get; private set; }
		/// <summary>
		/// This returns CourseRendering itself, so Skia balls and overlay views land on the same
		/// rendering.
		/// </summary>
		private ICourseRendering? RenderingForSkiaBallDrawings => CourseRendering;

		/// <summary>
		/// When UseClubFromSettings is false, _clubService is dereferenced with the null-forgiving
		/// operator. An instance built without a club service must therefore set
		/// UseClubFromSettings wherever SelectedClub is read.
		/// </summary>
		private Club? SelectedClub => Settings.UseClubFromSettings
			? Settings.SelectedClub
			: _clubService!.CurrentSelectedClub;

		public StrokeCollectionManager(
			IAverageService? averageService,
			IClubService? clubService,
			ICourseRendering? rendering,
			StrokeCollectionSettings settings)
		{
			_averageService = averageService;
			_clubService = clubService;
			Setup(rendering, settings);
		}

		/// <summary>
		/// This constructor leaves both services null: UpdateDispersionEllipse then returns early,
		/// and ball colours fall back to PracticePrimaryColor.
		/// </summary>
		public StrokeCollectionManager(ICourseRendering? courseRendering, StrokeCollectionSettings settings)
		{
			Setup(courseRendering, settings);
		}

		private void Setup(ICourseRendering? rendering, StrokeCollectionSettings settings)
		{
			CourseRendering = rendering;
			Settings = settings;
			_strokeCollection.CollectionChanged += OnStrokeCollectionChanged;
		}

		/// <summary>
		/// For the last-stroke groupings this only clears the drawings and does not add newStroke;
		/// other groupings do nothing here.
		/// </summary>
		public virtual void OnMeasurement(StrokeWrapper newStroke)
		{
			switch (Settings.GroupBy)
			{
				case StrokeCollectionGroupingSettings.LastStrokeOnly:
				case StrokeCollectionGroupingSettings.PracticeTrajectoryView:
					RemoveAllBallDrawings();
					break;
				case StrokeCollectionGroupingSettings.GamesLastStrokeOnly:
					RemoveAllBallDrawings();
					break;
			}
		}

		/// <summary>
		/// Only one of the two completion handlers adds the stroke, chosen by Settings.Total. The
		/// ball is therefore placed when the animation for the shown measure (carry or total)
		/// completes.
		/// </summary>
		public virtual void OnLiveTrajectoryCarryAnimationCompletedEvent(StrokeWrapper stroke)
		{
			if (Settings.Total)
				return;

			AddStroke(stroke);
		}

		public virtual void OnLiveTrajectoryTotalAnimationCompletedEvent(StrokeWrapper stroke)
		{
			if (!Settings.Total)
				return;

			AddStroke(stroke);
		}

		/// <summary>
		/// For the last-stroke groupings only the drawings are cleared. Earlier strokes stay in the
		/// collection.
		/// </summary>
		public virtual void AddStroke(StrokeWrapper stroke)
		{
			switch (Settings.GroupBy)
			{
				case StrokeCollectionGroupingSettings.LastStrokeOnly:
				case StrokeCollectionGroupingSettings.PracticeTrajectoryView:
					RemoveAllBallDrawings();
					break;
				case StrokeCollectionGroupingSettings.GamesLastStrokeOnly:
					RemoveAllBallDrawings();
					break;
			}

			_strokeCollection.Add(stroke);
		}

		public virtual void OnRemoveStroke(Guid removeStrokeId)
		{
			// An unknown id is ignored. Removing the leaf's item raises a Remove change, which
			// deletes that stroke's overlays.
			var removeStroke = _strokeCollection.FindById(removeStrokeId);
			if (removeStroke != null)
				_strokeCollection.Remove(removeStroke.ReferenceItem);
		}

		public virtual void OnReload(IReadOnlyList<StrokeWrapper> strokes)
		{
			if (strokes is null)
				return;

			if (strokes.Count == 0)
				return;

			// Guest strokes are dropped. If all strokes are guests, DefaultIfEmpty leaves one null
			// element, so the check below returns before anything is cleared. For example, three
			// guest strokes give [null], and the current drawings stay.
			var actualStrokes = strokes
				.Where(x => !x.FromGuest)
				.DefaultIfEmpty()
				.ToArray();

			if (actualStrokes.All(s => s == null))
				return;

			// The clear also passes through OnStrokeCollectionChanged, where any action other than
			// Add or Remove removes all ball drawings.
			_strokeCollection.Clear();
			// Sorting by Time lets the last-stroke groupings keep the latest stroke, and adds the
			// others oldest first.
			var ordered = actualStrokes
				.OrderBy(x => x.Time)
				.ToArray();

			switch (Settings.GroupBy)
			{
				case StrokeCollectionGroupingSettings.LastStrokeOnly:
				case StrokeCollectionGroupingSettings.PracticeTrajectoryView:
				case StrokeCollectionGroupingSettings.GamesLastStrokeOnly:
					{
						var lastStroke = ordered.LastOrDefault();
						if (lastStroke != null)
							_strokeCollection.Add(lastStroke);
					}
					break;
				default:
					_strokeCollection.AddRange(ordered);
					break;
			}
		}

		public virtual void Clear()
		{
			_strokeCollection.Clear();
		}

		/// <summary>
		/// The ball position is the site carry or total point. With Normalized it switches to the
		/// pro-ball point and the normalized colour. normalisedPoint keeps the site point captured
		/// before that switch.
		/// </summary>
		private void AddBallByGrouping(StrokeWrapper stroke)
		{
			// A stroke with no player id gets no ball and no trajectory.
			if (stroke.Stroke?.Player?.Id is null)
				return;

			var useNormalizedColumn = false;
			var useSiteColumn = false;

			var siteBallPosition = Settings.Total ? stroke?.SiteTotalBallPosition : stroke?.SiteCarryBallPosition;
			var siteBallColor = Colors.PracticePrimaryColor;
			var normalisedPoint = siteBallPosition;
			var normalisedBallColor = siteBallColor;

			if (Settings.Normalized)
			{
				siteBallPosition = Settings.Total ? stroke?.ProBallTotalBallPosition : stroke?.ProBallCarryBallPosition;
				siteBallColor = Colors.PracticePrimaryNormalizedColor;
			}

			// If the chosen point is null, for example Normalized without pro-ball positions,
			// nothing is drawn.
			if (siteBallPosition is null)
				return;

			var color = _clubService?.GetColor(stroke!.Club)
						?? Colors.PracticePrimaryColor;

			switch (Settings.GroupBy)
			{
				// A stroke without a club is drawn light grey; otherwise it takes the club colour.
				// A default colour, given when there is no club service, keeps the earlier colour.
				// With Normalized, a stroke whose club has no Id sets useSiteColumn, and nothing
				// is drawn for it.
				case StrokeCollectionGroupingSettings.All:
					{
						if (stroke!.Club is null)
							color = Colors.LightGrayTextColor;
						else
							color = _clubService?.GetColor(stroke.Club) ?? default;

						if (color != default)
						{
							if (Settings.Normalized)
								normalisedBallColor = color;
							else
								siteBallColor = color;
						}

						if (Settings.Normalized)
						{
							if (stroke.Club?.Id is null)
								useSiteColumn = true;
							else
								useNormalizedColumn = true;
						}
					}
					break;

				case StrokeCollectionGroupingSettings.Games:
					siteBallColor = Settings.GetBallColor(stroke!.Stroke.Player.Id);
					break;
				case StrokeCollectionGroupingSettings.GamesLastStrokeOnly:
					siteBallColor = Settings.GetBallColor(stroke?.Stroke?.Player?.Id ?? " ");
					break;
				case StrokeCollectionGroupingSettings.PracticeDispersionView:
				case StrokeCollectionGroupingSettings.PracticeTrajectoryView:
					{
						// Strokes of a club other than the selected one are not drawn. If the
						// selected club id is X and the stroke's is Y, the stroke is skipped; two
						// null ids compare equal, so such a stroke is drawn.
						if (SelectedClub?.Id != stroke?.Club?.Id)
						{
							useSiteColumn = true;
						}
						else
						{
							if (color != default)
							{
								if (Settings.Normalized)
									normalisedBallColor = color;
								else
									siteBallColor = color;
							}

							if (Settings.Normalized)
							{
								if (stroke?.Club?.Id is null)
									useSiteColumn = true;
								else
									useNormalizedColumn = true;
							}
						}
					}
					break;
				case StrokeCollectionGroupingSettings.ActivityDispersionView:
					{
						if (color != default)
						{
							if (Settings.Normalized)
								normalisedBallColor = color;
							else
								siteBallColor = color;
						}

						// Here strokes of another club are still drawn, but faded to alpha 100 of
						// 255 instead of being skipped.
						if (SelectedClub is not null && SelectedClub != stroke?.Club)
						{
							if (SelectedClub is not null || SelectedClub.Id is not null)
							{
								siteBallColor = Color.FromArgb(100, siteBallColor.R, siteBallColor.G, siteBallColor.B);
								normalisedBallColor = Color.FromArgb(100, normalisedBallColor.R, normalisedBallColor.G, normalisedBallColor.B);
							}
						}

						if (Settings.Normalized)
						{
							if (stroke?.Club?.Id is null)
								useSiteColumn = true;
							else
								useNormalizedColumn = true;
						}
					}
					break;
			}

			// Nothing is drawn when useSiteColumn is set. Otherwise the normalized column first
			// adds a ball at normalisedPoint (the site point) behind, at zIndex -1. Then the main
			// ball goes at siteBallPosition, followed by the trajectory.
			if (!useSiteColumn)
			{
				if (useNormalizedColumn && normalisedPoint != null)
				{
					AddBallOverlay(
						new Vector3(normalisedPoint.Value.X, normalisedPoint.Value.Y, normalisedPoint.Value.Z),
						stroke!.Id,
						normalisedBallColor,
						-1);
				}

				AddBallOverlay(
					new Vector3(siteBallPosition.Value.X, siteBallPosition.Value.Y, siteBallPosition.Value.Z),
					stroke!.Id,
					siteBallColor);

				ShowTrajectory(stroke);
			}
		}

		/// <summary>
		/// The trajectory is shown only when ShowFinalTrajectory is set and a site measurement
		/// exists, and only on a TrajectoryRendering.
		/// </summary>
		private void ShowTrajectory(StrokeWrapper stroke)
		{
			if (!Settings.ShowFinalTrajectory)
				return;

			if (stroke.SiteMeasurement is null)
				return;

			var trajectories = stroke.SiteMeasurement.BallTrajectory;

			(CourseRendering as TrajectoryRendering)?.ShowTrajectory(stroke.Id, trajectories, Settings.Total);
		}

		/// <summary>
		/// OnReload returns early on an empty list, so with no strokes in the collection nothing is
		/// redrawn after the settings change.
		/// </summary>
		public void UpdateSettings(StrokeCollectionSettings newSettings)
		{
			Settings = newSettings;
			var strokes = _strokeCollection
				.GetAllLeafs()
				.Select(x => x.ReferenceItem)
				.ToList();

			OnReload(strokes);
		}

		/// <summary>
		/// zIndex is applied only to Skia overlays; the overlay-view path does not use it.
		/// </summary>
		private void AddBallOverlay(Vector3 position, Guid id, Color color, float zIndex = 0)
		{
			if (!Settings.ShowFinalBallDrawing)
				return;

			if (Settings.UseSkiaBallDrawings)
			{
				var skiaOverlay = OverlayCreator.CreateSkiaBallOverlay(position.X, position.Y, position.Z, id, color);
				skiaOverlay.ZIndex = zIndex;
				RenderingForSkiaBallDrawings!.AddSkiaOverlay(skiaOverlay);
			}
			else
			{
				var view = OverlayCreator.CreateBallView(position.X, position.Y, position.Z, id, color);

				CourseRendering!.OverlayViews.Add(view);
			}
		}

		/// <summary>
		/// Passing null to UpdateDispersionEllipse clears the ellipse. CourseRendering must be
		/// non-null here.
		/// </summary>
		public void RemoveAllBallDrawings()
		{
			CourseRendering!.RemoveAllOverlayViewsWithType(OverlayViewType.Ball);
			RenderingForSkiaBallDrawings!.RemoveAllSkiaOverlaysWithType(SkiaOverlayType.Ball);
			CourseRendering.UpdateDispersionEllipse(null);
			(CourseRendering as TrajectoryRendering)?.ClearTrajectories();
		}

		/// <summary>
		/// By default the ellipses belong to SelectedClub, with carry requested when Total is off.
		/// The dispersion views drop them when no club id is selected, and All replaces them with
		/// those of every club in UsedClubs. Unless Normalized is set, normalized ellipses are
		/// removed; null clears the display.
		/// </summary>
		private void UpdateDispersionEllipse()
		{
			if (_averageService is null)
				return;

			if (!Settings.ShowDispersionEllipse)
				return;

			var ellipses = _averageService
				.GetDispersionEllipseForClubGroup(SelectedClub, !Settings.Total)
				.ToList();

			switch (Settings.GroupBy)
			{
				case StrokeCollectionGroupingSettings.PracticeDispersionView:
					if (SelectedClub?.Id is null)
						ellipses = null;
					break;
				case StrokeCollectionGroupingSettings.ActivityDispersionView:
					if (SelectedClub?.Id is null)
						ellipses = null;
					break;
				case StrokeCollectionGroupingSettings.All:
					ellipses = new List<QuavitoDispersionEllipse>();

					foreach (var club in Settings.UsedClubs)
					{
						var dispersionEllipses = _averageService.GetDispersionEllipseForClubGroup(club, !Settings.Total);
						if (dispersionEllipses != null)
							ellipses.AddRange(dispersionEllipses);
					}

					break;
			}

			if (ellipses != null && !Settings.Normalized)
			{
				ellipses.RemoveAll((QuavitoDispersionEllipse e) => e.IsNormalized);
			}

			CourseRendering!.UpdateDispersionEllipse(ellipses);
		}

		/// <summary>
		/// Each added item is drawn. Overlay views match the stroke Id as a string, and Skia
		/// overlays match TargetId as a Guid.
		/// </summary>
		protected virtual void OnStrokeCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (var newItem in e.NewItems)
				{
					var stroke = (newItem as StrokeLeaf)?.ReferenceItem;
					if (stroke != null)
					{
						AddBallByGrouping(stroke);
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				// Only the first old item is handled, which matches OnRemoveStroke removing one
				// leaf at a time.
				if (e.OldItems != null && e.OldItems.Count > 0 && e.OldItems[0] != null)
				{
					if (e.OldItems[0] is StrokeLeaf leaf)
					{
						var removeStroke = leaf.ReferenceItem;
						if (removeStroke is not null)
						{
							var oldOverlays = CourseRendering!.OverlayViews
								.Where(x => x.Id == removeStroke.Id.ToString())
								.ToList();
							foreach (var oldOverlay in oldOverlays)
							{
								if (oldOverlay != null)
									CourseRendering.RemoveOverlayView(oldOverlay);
							}

							var skiaOverlays = RenderingForSkiaBallDrawings!.SkiaOverlays
								.Where(x => x.TargetId == removeStroke.Id)
								.ToList();

							foreach (var skiaOverlay in skiaOverlays)
							{
								if (skiaOverlay is not null)
									RenderingForSkiaBallDrawings.RemoveSkiaOverlay(skiaOverlay);
							}
						}
					}
				}
			}
			else
			{
				RemoveAllBallDrawings();
			}

			UpdateDispersionEllipse();
		}

		/// <summary>
		/// Dispose(true) detaches the handler, so later collection changes no longer reach this
		/// manager.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_strokeCollection != null)
				{
					_strokeCollection.CollectionChanged -= OnStrokeCollectionChanged;
				}
			}
		}
	}
}

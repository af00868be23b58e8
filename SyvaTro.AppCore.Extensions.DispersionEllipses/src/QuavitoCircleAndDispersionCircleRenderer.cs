/*
 * Draws a dispersion ellipse for each trajectory group on top of the end-point circles, and turns
 * single taps into a pressed-ellipses event. Trajectories are added per group while
 * collection-change updates are paused. Each group's helper is then refilled with the final
 * landing or carry point of its trajectories, and a finished helper asks for a redraw. OnTouch
 * stores a qualifying tap in LastTouch, and the next Draw consumes it in ProcessTouch.
 * ProcessTouch projects each group's points to pixels and hit-tests a pixel-space ellipse path
 * against the tap. The pixel scale is computed on the first usable touch and reused afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Numerics;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.AppCore.Extensions.DispersionEllipses.EventArgs;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Skia3dRenderings.Trajectories;
using SyvaTro.SkiaCore.Trajectories;
using Math = System.Math;

namespace SyvaTro.AppCore.Extensions.DispersionEllipses
{
	/// <summary>
	/// Extends the end-point circle renderer with one ellipse per group id and implements
	/// ITouchable for tap hit-testing.
	/// </summary>
	public class QuavitoCircleAndDispersionCircleRenderer : CircleRendererForTrajectoryEndPoints, ITouchable
	{
		/// <summary>
		/// Keyed by group id. Every helper created here is subscribed to OnUpdateEllipseDone so
		/// that its completion triggers a redraw.
		/// </summary>
		public virtual Dictionary<Guid, QuavitoDispersionEllipseHelper> DispersionEllipseHelpers { get; set; } = new Dictionary<Guid, QuavitoDispersionEllipseHelper>();

		public bool ShowDispersionCircles { get; set; } = true;

		public SKColor DispersionMainColor { get; set; } = SKColors.White;

		public SKColor DispersionMainColorContrastMode { get; set; } = SKColors.Black;

		/// <summary>
		/// Added to a copy of the ellipse path to draw the shadow; when UseScale is on, it is
		/// divided by Scale first.
		/// </summary>
		public SKPoint DispersionCircleShadowOffset { get; set; } = new SKPoint(-0.2f, -0.2f);
		public float DispersionCircleShadowAlpha { get; set; } = 0.2f;
		public float DispersionMainStrokeWidth { get; set; } = 0.8f;

		public event EventHandler<PressedDispersionEllipsesEventArgs> DispersionEllipsesPressed;

		public bool DrawShadowForDispersionCircles { get; set; }

		/// <summary>
		/// When true, stroke width and shadow offset are divided by the inherited Scale in
		/// DrawEllipse.
		/// </summary>
		public bool UseScale { get; set; }

		/// <summary>
		/// Only switches the paint style. DrawEllipse sets StrokeWidth again on every draw, so
		/// stroke mode needs no width here.
		/// </summary>
		public bool UseStroke
		{
			get => _useStroke;
			set
			{
				_useStroke = value;

				if (_useStroke)
				{
					_ellipsePaint.Style = SKPaintStyle.Stroke;
					_ellipsePaint.IsStroke = true;

					_ellipseShadowPaint.Style = SKPaintStyle.Stroke;
					_ellipseShadowPaint.IsStroke = true;
				}
				else
				{
					_ellipsePaint.Style = SKPaintStyle.Fill;
					_ellipsePaint.StrokeWidth = 0;
					_ellipsePaint.IsStroke = false;

					_ellipseShadowPaint.Style = SKPaintStyle.Fill;
					_ellipseShadowPaint.StrokeWidth = 0;
					_ellipseShadowPaint.IsStroke = false;
				}
			}
		}

		/// <summary>
		/// Set to false only while the AddXToGroup methods add trajectories, so each Add does not
		/// trigger a rebuild of every group.
		/// </summary>
		public bool EnableUpdateDispersionCirclesOnCollectionChanged { get; private set; } = true;

		private bool _useStroke = true;

		/// <summary>
		/// Pixels per world unit, cached after the first non-NaN result; a NaN result is recomputed
		/// on the next touch.
		/// </summary>
		private float? _scale;

		/// <summary>
		/// Action history per touch-event id; an entry is removed on Up or Cancel.
		/// </summary>
		private readonly Dictionary<Guid, List<Touch>> _touches = new Dictionary<Guid, List<Touch>>();

		/// <summary>
		/// SKPoint.Empty means no pending tap. OnTouch sets it and ProcessTouch clears it after
		/// raising the event.
		/// </summary>
		protected SKPoint LastTouch { get; set; }
		private readonly SKPaint _ellipsePaint = new SKPaint
		{
			Style = SKPaintStyle.Stroke,
			IsAntialias = true,
			FilterQuality = SKFilterQuality.High
		};

		private readonly SKPaint _ellipseShadowPaint = new SKPaint
		{
			Style = SKPaintStyle.Stroke,
			IsAntialias = true,
			FilterQuality = SKFilterQuality.High
		};

		private readonly struct Touch
		{
			public float X { get; }
			public float Y { get; }
			public TouchActionType TouchType { get; }

			public Touch(TouchActionType touchType, float x, float y)
			{
				TouchType = touchType;
				X = x;
				Y = y;
			}
		}

		/// <summary>
		/// Always returns null. Touches are recorded only while someone subscribes to
		/// DispersionEllipsesPressed; coordinates are made non-negative first.
		/// </summary>
		public virtual object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
		{
			x = Math.Abs(x);
			y = Math.Abs(y);

			if (DispersionEllipsesPressed == null)
			{
				return null;
			}

			if (_touches.ContainsKey(touchEventId))
			{
				_touches[touchEventId].Add(new Touch(touchActionType, x, y));
			}
			else
			{
				_touches.Add(touchEventId, new List<Touch>
				{
					new Touch(touchActionType, x, y)
				});
			}

			if (touchActionType == TouchActionType.Cancel)
			{
				_touches.Remove(touchEventId);
				return null;
			}

			if (touchActionType == TouchActionType.Up)
			{
				// The Up action was just appended above, so the key exists and IsSingleTap always
				// finds an Up.
				var actions = _touches[touchEventId];
				if (IsSingleTap(actions))
				{
					LastTouch = new SKPoint(x, y);
				}

				_touches.Remove(touchEventId);
			}

			return null;
		}

		/// <summary>
		/// A tap needs exactly one Down, with the last Up less than 5 px away on each axis. For
		/// example, Down at (100,100) and Up at (103,96) is a tap; Up at (106,100) is not.
		/// </summary>
		private static bool IsSingleTap(IList<Touch> actions)
		{
			if (actions.Count(t => t.TouchType == TouchActionType.Down) != 1)
			{
				return false;
			}

			var first = actions.First(t => t.TouchType == TouchActionType.Down);
			var last = actions.Last(t => t.TouchType == TouchActionType.Up);

			var deltaX = MathF.Abs(first.X - last.X);
			var deltaY = MathF.Abs(first.Y - last.Y);

			return deltaX < 5 && deltaY < 5;
		}

		/// <summary>
		/// The base class handles the change first; then every group's ellipse is rebuilt unless a
		/// batch add has paused updates.
		/// </summary>
		protected override void TrajectoryRenderingsOnCollectionChanged(object sender, ImmutableNotifyCollectionChangedArgs<TrajectoryRendering> e)
		{
			base.TrajectoryRenderingsOnCollectionChanged(sender, e);

			if (!EnableUpdateDispersionCirclesOnCollectionChanged)
			{
				return;
			}

			UpdateDispersionCircles();
		}

		/// <summary>
		/// The base runs silently so that the single update request comes after the ellipses are
		/// rebuilt for the new carry setting.
		/// </summary>
		public override void SetShowCarry(bool showCarry, bool silent = false)
		{
			base.SetShowCarry(showCarry, true);

			UpdateDispersionCircles();
			RequestUpdateInvoker();
		}

		/// <summary>
		/// The group color is registered first, because UpdateDispersionCircles iterates
		/// GroupColors. Ids that already exist are skipped, not moved to this group.
		/// </summary>
		public void AddTrajectoriesToGroup(Dictionary<Guid, BallTrajectory[]> trajectories, Guid groupId, SKColor groupColor, float? landingHeight = null, bool shouldHideGradient = false, bool showsEllipse = true)
		{
			AddOrUpdateGroupColor(groupId, groupColor);
			EnableUpdateDispersionCirclesOnCollectionChanged = false;

			foreach (var (id, segments) in trajectories)
			{
				var trajectory = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);
				if (trajectory == null)
				{
					trajectory = new GroupedTrajectory(groupId, segments, id, TimeInterval, landingHeight, shouldHideGradient)
					{
						Color = TrajectoryColor,
						Width = TrajectoryWidth
					};
					TrajectoryRenderings.Add(trajectory);
				}
			}

			// Updates are re-enabled, and only this group's ellipse is rebuilt, once after the
			// whole batch.
			EnableUpdateDispersionCirclesOnCollectionChanged = true;
			AddOrUpdateDispersionCircle(groupId, showsEllipse);
		}

		public void AddBallPositionsToGroup(Dictionary<Guid, BallPositions[]> ballPositions, Guid groupId, SKColor groupColor, float? landingHeight = null, bool shouldHideGradient = false, bool showsEllipse = true)
		{
			AddOrUpdateGroupColor(groupId, groupColor);
			EnableUpdateDispersionCirclesOnCollectionChanged = false;

			foreach (var (id, positions) in ballPositions)
			{
				var trajectory = TrajectoryRenderings.Items.FirstOrDefault(x => x.Id == id);
				if (trajectory == null)
				{
					// Unlike the trajectory overload, this constructor takes no TimeInterval.
					trajectory = new GroupedTrajectory(groupId, positions, id, landingHeight, shouldHideGradient)
					{
						Color = TrajectoryColor,
						Width = TrajectoryWidth
					};
					TrajectoryRenderings.Add(trajectory);
				}
			}

			EnableUpdateDispersionCirclesOnCollectionChanged = true;
			AddOrUpdateDispersionCircle(groupId, showsEllipse);
		}

		/// <summary>
		/// Creates and subscribes a helper the first time a group is seen, then clears it. A hidden
		/// group keeps an empty helper with DrawsEllipse false, which UpdateDispersionCircle and
		/// Draw both skip.
		/// </summary>
		private void AddOrUpdateDispersionCircle(Guid groupId, bool showsEllipse)
		{
			DispersionEllipseHelpers.TryGetValue(groupId, out var helper);

			if (helper == null)
			{
				helper = new QuavitoDispersionEllipseHelper
				{
					GroupId = groupId
				};
				helper.OnUpdateEllipseDone += OnUpdateEllipseDone;
				DispersionEllipseHelpers.Add(groupId, helper);
			}

			helper.Reset(true);
			helper.DrawsEllipse = showsEllipse;

			if (!showsEllipse)
			{
				return;
			}

			var trajectories = GetTrajectoriesForGroupId(groupId);
			foreach (var trajectory in trajectories)
			{
				// With ShowCarry, the point is the last position of the first segment; otherwise
				// it is the last position of the whole trajectory. Trajectories with no point are
				// left out.
				var lastPosition = ShowCarry
					? trajectory.Segments.FirstOrDefault()?.Positions.LastOrDefault()
					: trajectory.Positions.LastOrDefault();

				if (lastPosition.HasValue)
				{
					helper.Add(new Vector3((float)lastPosition.Value.Position.X, (float)lastPosition.Value.Position.Y, (float)lastPosition.Value.Position.Z), trajectory.Id, false);
				}
			}
		}

		/// <summary>
		/// Same refill as AddOrUpdateDispersionCircle, but never creates a helper; groups without
		/// one or with DrawsEllipse false are ignored.
		/// </summary>
		private void UpdateDispersionCircle(Guid groupId)
		{
			if (DispersionEllipseHelpers.TryGetValue(groupId, out var helper) && helper.DrawsEllipse)
			{
				helper.Reset(true);

				var trajectories = GetTrajectoriesForGroupId(groupId);
				foreach (var trajectory in trajectories)
				{
					var lastPosition = ShowCarry
						? trajectory.Segments.FirstOrDefault()?.Positions.LastOrDefault()
						: trajectory.Positions.LastOrDefault();

					if (lastPosition.HasValue)
					{
						helper.Add(new Vector3((float)lastPosition.Value.Position.X, (float)lastPosition.Value.Position.Y, (float)lastPosition.Value.Position.Z), trajectory.Id, false);
					}
				}
			}
		}

		/// <summary>
		/// Iterates the group colors, so a group gets an ellipse only if it has a registered color
		/// and a helper.
		/// </summary>
		public void UpdateDispersionCircles()
		{
			foreach (var (groupId, _) in GroupColors)
			{
				UpdateDispersionCircle(groupId);
			}
		}

		/// <summary>
		/// Returning early while circles are hidden leaves a pending tap in LastTouch until a later
		/// draw with circles shown.
		/// </summary>
		public override void Draw(Graphics3D.Skia.SkiaRenderer skiaRenderer)
		{
			base.Draw(skiaRenderer);
			if (!ShowDispersionCircles)
			{
				NeedsUpdate = false;
				return;
			}

			foreach (var (groupId, helper) in DispersionEllipseHelpers)
			{
				if (!helper.DrawsEllipse)
				{
					continue;
				}

				var quavitoEllipse = helper.DispersionEllipse;
				// A default or invisible ellipse means the helper has not produced a usable result
				// yet.
				if (quavitoEllipse == QuavitoDispersionEllipse.Default || !quavitoEllipse.IsVisible)
				{
					continue;
				}

				DrawEllipse(skiaRenderer, quavitoEllipse, groupId);
			}

			ProcessTouch(skiaRenderer);

			NeedsUpdate = false;
		}

		/// <summary>
		/// The event is raised on every pending tap, with an empty list when no ellipse was hit.
		/// Groups with fewer than two points cannot form an ellipse and are skipped.
		/// </summary>
		private void ProcessTouch(Graphics3D.Skia.SkiaRenderer skiaRenderer)
		{
			if (LastTouch == SKPoint.Empty)
			{
				return;
			}

			var pressedHelpers = new List<QuavitoDispersionEllipseHelper>();

			foreach (var (_, helper) in DispersionEllipseHelpers)
			{
				if (helper.Points.Count < 2 || !helper.DrawsEllipse)
				{
					continue;
				}

				var balls = helper.Points;
				var pixelBallPositions = CreatePixelBallPositions(skiaRenderer, balls).ToList();

				if (!_scale.HasValue || float.IsNaN(_scale.Value))
				{
					_scale = CalculateScale(balls, pixelBallPositions);
				}

				// Converts the fixed size of 8 to pixels, for example a scale of 20 gives 160.
				var size = 8f * _scale.Value;
				var (transformationMatrix, ellipsePath) = CreateTouchablePath(pixelBallPositions, helper, size);

				if (ellipsePath.Contains(LastTouch.X, LastTouch.Y))
				{
					pressedHelpers.Add(helper);
				}

				if (DebugEnabled)
				{
					DrawDebugEllipse(skiaRenderer, helper, size, transformationMatrix);
				}
			}

			DispersionEllipsesPressed?.Invoke(this, new PressedDispersionEllipsesEventArgs(pressedHelpers, LastTouch.X, LastTouch.Y));

			LastTouch = SKPoint.Empty;
		}

		/// <summary>
		/// Positions keep the enumeration order of balls, so index i here matches
		/// balls.ElementAt(i) in CalculateScale.
		/// </summary>
		private static IEnumerable<Vector2> CreatePixelBallPositions(Graphics3D.Skia.SkiaRenderer skiaRenderer, ImmutableDictionary<Guid, Vector3> balls)
		{
			var pixelBallPositions = new List<Vector2>();
			// Vector2 is a struct, so each Add stores a copy and reusing the variable is harmless.
			Vector2 pixelPos = new Vector2();
			foreach (var (_, ball) in balls)
			{
				skiaRenderer.GetPixelPosition(ball, out pixelPos);
				pixelBallPositions.Add(pixelPos);
			}

			return pixelBallPositions;
		}

		/// <summary>
		/// Fits the ellipse to the pixel positions and stores it on the helper. The path is built
		/// around the origin, moved to the ellipse center and rotated about that center by the
		/// ellipse angle. The matrix is returned so the debug drawing can use the same rotation.
		/// </summary>
		private static (SKMatrix matrix, SKPath path) CreateTouchablePath(IList<Vector2> pixelBallPositions, QuavitoDispersionEllipseHelper ellipseHelper, float size)
		{
			var pixelPosX = pixelBallPositions.Select(x => x.X).ToArray();
			var pixelPosY = pixelBallPositions.Select(x => x.Y).ToArray();

			var ellipse = QuavitoDispersionEllipseCalculation.CalculateDispersionEllipse(pixelPosX, pixelPosY, 10);
			ellipseHelper.PixelDispersionEllipse = ellipse;
			var transformationMatrix = SKMatrix.MakeRotationDegrees(ellipse.Angle, ellipse.CenterX, ellipse.CenterY);
			var ellipsePath = ellipseHelper.PixelDispersionEllipse.GetEllipsePath(0, size, size, size);
			ellipsePath.Offset(ellipseHelper.PixelDispersionEllipse.CenterX, ellipseHelper.PixelDispersionEllipse.CenterY);
			ellipsePath.Transform(transformationMatrix);

			return (transformationMatrix, ellipsePath);
		}

		/// <summary>
		/// Ratio of the pixel distance to the world distance between the first and last ball. For
		/// example, 50 px over 2 units gives 25.
		/// </summary>
		private static float CalculateScale(ImmutableDictionary<Guid, Vector3> balls, IList<Vector2> pixelBallPositions)
		{
			if (balls.Count < 2)
			{
				return float.NaN;
			}

			var meterLength = balls.First().Value.DistanceTo(balls.Last().Value);
			var pixelLength = pixelBallPositions.First().DistanceTo(pixelBallPositions.Last());

			var scale = pixelLength / meterLength;

			// Happens for 0/0 when the first and last points coincide; one retry with a random
			// other point, which can still yield NaN.
			if (float.IsNaN(scale))
			{
				var index = new Random().Next(1, balls.Count);
				meterLength = balls.First().Value.DistanceTo(balls.ElementAt(index).Value);
				pixelLength = pixelBallPositions.First().DistanceTo(pixelBallPositions.ElementAt(index));
				scale = pixelLength / meterLength;
			}

			return scale;
		}

		/// <summary>
		/// Fills the hit area in brown inside a Save/RestoreToCount pair so the canvas state is put
		/// back.
		/// </summary>
		private static void DrawDebugEllipse(Graphics3D.Skia.SkiaRenderer skiaRenderer, QuavitoDispersionEllipseHelper ellipseHelper, float size, SKMatrix matrix)
		{
			if (!ellipseHelper.DrawsEllipse)
			{
				return;
			}

			var ellipsePerimeter = ellipseHelper.PixelDispersionEllipse.GetEllipsePath(2, size, size, size);
			ellipsePerimeter.Offset(ellipseHelper.PixelDispersionEllipse.CenterX, ellipseHelper.PixelDispersionEllipse.CenterY);
			ellipsePerimeter.Transform(matrix);
			using var paint = new SKPaint
			{
				Color = SKColors.Brown,
				IsAntialias = true,
				Style = SKPaintStyle.Fill
			};
			var canvas = skiaRenderer.Canvas;
			var count = canvas.Save();
			skiaRenderer.Canvas.DrawPath(ellipsePerimeter, paint);
			canvas.RestoreToCount(count);
		}

		/// <summary>
		/// Draws in a plane through the ellipse center spanned by the world X and Z axes, rotated
		/// by the ellipse angle. The shadow is drawn before the main path so the ellipse lies on
		/// top of it.
		/// </summary>
		protected virtual void DrawEllipse(Graphics3D.Skia.SkiaRenderer renderer, QuavitoDispersionEllipse ellipse, Guid ellipseGroupId)
		{
			var center = ellipse.CenterVector;

			var strokeWidth = UseScale
				? DispersionMainStrokeWidth / Scale
				: DispersionMainStrokeWidth;

			var shadowMargin = UseScale
				? new SKPoint(DispersionCircleShadowOffset.X / Scale, DispersionCircleShadowOffset.Y / Scale)
				: DispersionCircleShadowOffset;

			_ellipsePaint.StrokeWidth = UseStroke ? strokeWidth : 0;
			_ellipseShadowPaint.StrokeWidth = UseStroke ? strokeWidth : 0;

			using var plane = renderer.DrawOnPlane(center, Vector3.UnitX, Vector3.UnitZ);
			using var ellipsePath = UseStroke ? ellipse.GetEllipsePath(0f) : ellipse.GetEllipsePath(strokeWidth);
			GroupColors.TryGetValue(ellipseGroupId, out var groupColor);
			var reduceAlphaForGroupId = IsReducedAlphaForGroupId(ellipseGroupId);
			// In contrast mode the group's color is used when one is registered, otherwise the
			// contrast default.
			var baseColor = IsContrastMode ? groupColor ?? DispersionMainColorContrastMode : DispersionMainColor;
			// Non-selected groups get alpha AlphaForNotSelectedGroups·255, truncated by the byte
			// cast, for example 0.5 gives 127.
			_ellipsePaint.Color = reduceAlphaForGroupId ? baseColor.WithAlpha((byte)(AlphaForNotSelectedGroups * 255)) : baseColor.WithAlpha(255);

			renderer.Canvas.RotateDegrees(ellipse.Angle, 0, 0);

			if (DrawShadowForDispersionCircles && !IsContrastMode)
			{
				// With the default shadow alpha of 0.2 the shadow gets alpha 51; with a reduced
				// factor of 0.5 it gets 25.
				_ellipseShadowPaint.Color = reduceAlphaForGroupId ? DispersionMainColor.WithAlpha((byte)(DispersionCircleShadowAlpha * AlphaForNotSelectedGroups * 255)) : DispersionMainColor.WithAlpha((byte)(DispersionCircleShadowAlpha * 255));
				using var shadowPath = new SKPath(ellipsePath);
				shadowPath.Offset(shadowMargin);
				renderer.Canvas.DrawPath(shadowPath, _ellipseShadowPaint);
			}

			renderer.Canvas.DrawPath(ellipsePath, _ellipsePaint);
		}

		/// <summary>
		/// Any helper finishing its ellipse triggers a redraw, whichever group it belongs to.
		/// </summary>
		private void OnUpdateEllipseDone(object sender, Guid? e)
		{
			RequestUpdateInvoker();
		}

		#region IDisposable Implementation

		private bool _isDisposed;

		/// <summary>
		/// Safe to call repeatedly; the two owned paints are released once before the base class
		/// disposes.
		/// </summary>
		public override void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}

			_ellipsePaint.Dispose();
			_ellipseShadowPaint.Dispose();

			_isDisposed = true;
			base.Dispose();
		}

		#endregion
	}
}

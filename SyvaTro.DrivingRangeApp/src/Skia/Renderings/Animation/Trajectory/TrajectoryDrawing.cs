/*
 * Turns sampled ball trajectories into filled ribbons drawn on a Skia canvas, each with a flat
 * ground shadow. Draw runs the stages in order: it builds 3D point lists for each trajectory,
 * split into phases, then projects every point into inner and outer screen edges, first for the
 * shadows and then for the trail, and finally paints the shadow and then the trail of each
 * trajectory. The stages pass their data through static dictionaries keyed by trajectory id. Those
 * dictionaries and the cached paints are rebuilt or reassigned on every call and shared by all
 * callers. When a stage throws, it logs the error and returns false, and the later stages are
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using SyvaTro.Api.Measures;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Animation.Trajectory
{
    public static class TrajectoryDrawing
    {
        /// <summary>
        /// These paints are created on first use and kept across calls. Only their shader or color
        /// is reassigned for each section before it is drawn.
        /// </summary>
        static SKPaint _shadowPaint = null;
        static SKPaint _shaderColor = null;
        static SKPaint _solidColor = null;
        static SKPaint _solidColorDark = null;
        /// <summary>
        /// Near-black stops whose alpha goes 5, 130, 130, 70. They pair with the stop positions 0,
        /// 0.65, 0.85 and 1 in the shadow gradient, so the shadow is faint at its start and densest
        /// past the middle.
        /// </summary>
        static SKColor[] _shadowGradientColors = new SKColor[]
        {
            Color.FromArgb(5, 5, 5).ToSKColor().WithAlpha(5),
            Color.FromArgb(5, 5, 5).ToSKColor().WithAlpha(130),
            Color.FromArgb(5, 5, 5).ToSKColor().WithAlpha(130),
            Color.FromArgb(5, 5, 5).ToSKColor().WithAlpha(70)
        };

        /// <summary>
        /// Two stops of the same color, alpha 200 then 25. Index 0 is also reused as the colour of
        /// the solid paints.
        /// </summary>
        private static SKColor[] GradientColors(SKColor currentColor)
        {
            return new SKColor[] { currentColor.WithAlpha(200), currentColor.WithAlpha(25) };
        }

        /// <summary>
        /// Scales each channel by 0.85 with rounding, e.g. 200 becomes 170. The alpha is not passed
        /// on, so the result is fully opaque.
        /// </summary>
        private static SKColor ToDark(SKColor color)
        {
            var r = Convert.ToByte(color.Red * 0.85);
            var g = Convert.ToByte(color.Green * 0.85);
            var b = Convert.ToByte(color.Blue * 0.85);
            return new SKColor(r, g, b);
        }

        /// <summary>
        /// True when the second point has a smaller Y than the first, which means it lies higher in
        /// Skia's y-down pixel coordinates. Equal Y counts as not rising.
        /// </summary>
        private static bool IsRaising(Vector2 p1, Vector2 p2)
        {
            return p1.Y > p2.Y;
        }

        /// <summary>
        /// The int key is the sample index at which a phase ends, as chosen in
        /// UpdateTrajectoryPaths.
        /// </summary>
        private class TrajectroyPhases3D : Dictionary<int, List<Vector3>> { }
        private class TrajectroyPhases2D : Dictionary<int, List<Vector2>> { }

        /// <summary>
        /// Holds the two closed paths of one phase and their paints. The background path is drawn
        /// before the foreground path.
        /// </summary>
        private class TrajectorySegment
        {
            public SKPath ForegroundPath { get; set; } = new SKPath();
            public SKPath BackgroundPath { get; set; } = new SKPath();
            public SKPaint ForegroundPaint { get; set; }
            public SKPaint BackgroundPaint { get; set; }
        }

        /// <summary>
        /// Screen-space edges of one trajectory for each phase. Draw reads the outer list with the
        /// inner list's indices, so both must have the same keys and equal lengths, as the
        /// projection methods produce them.
        /// </summary>
        class TrajectoryPath2D
        {
            TrajectroyPhases2D _innerPath = new TrajectroyPhases2D();
            TrajectroyPhases2D _outerPath = new TrajectroyPhases2D();

            public void Clear()
            {
                _innerPath = new TrajectroyPhases2D();
                _outerPath = new TrajectroyPhases2D();
            }

            /// <summary>
            /// A phase key that is already present keeps its first lists, and later ones are
            /// dropped.
            /// </summary>
            public void Add(int phase, List<Vector2> inner, List<Vector2> outer)
            {
                if (!_innerPath.ContainsKey(phase))
                {
                    _innerPath.Add(phase, inner);
                }
                if (!_outerPath.ContainsKey(phase))
                {
                    _outerPath.Add(phase, outer);
                }
            }

            /// <summary>
            /// For each phase, fills a ribbon over the rising run of points and a background band
            /// over the rest, then draws the band first and the ribbon over it.
            /// </summary>
            public void Draw(SkiaRenderer r, SKColor trajectoryColor, bool isShadow)
            {
                var keys = _innerPath.Select(x => x.Key).ToList();
                var lastKey = -1;
                var foregroundCount = 0;
                foreach (var key in keys)
                {
                    // Phases with fewer than three points are skipped, which also guards the read
                    // of inner point 2 in the gradient below. A skipped phase does not update
                    // lastKey, so the next section bridges from the last phase actually drawn.
                    if (_innerPath[key].Count < 3)
                    {
                        continue;
                    }
                    var trajectorySection = new TrajectorySegment();

                    // Only the first drawn section starts directly at its first inner point. Later
                    // sections start at the previous section's last outer point and pass through
                    // its last inner point, which closes the one-sample gap between phases.
                    if (lastKey == -1)
                    {
                        trajectorySection.ForegroundPath.MoveTo(_innerPath[key][0].X, _innerPath[key][0].Y);
                    }
                    else
                    {
                        // Next section: Jump to the point on the same height as the last point of the previous section
                        trajectorySection.ForegroundPath.MoveTo(_outerPath[lastKey][_outerPath[lastKey].Count - 1].X, _outerPath[lastKey][_outerPath[lastKey].Count - 1].Y);
                        trajectorySection.ForegroundPath.LineTo(_innerPath[lastKey][_innerPath[lastKey].Count - 1].X, _innerPath[lastKey][_innerPath[lastKey].Count - 1].Y);
                        trajectorySection.ForegroundPath.LineTo(_innerPath[key][0].X, _innerPath[key][0].Y);
                    }

                    // Find all raising points until the first decline or flat point
                    var i = 1;
                    // Ends as the index of the last point in the rising run. It stays 0 when the
                    // second point is not above the first.
                    var groundPoint = 0;
                    // Example with inner Y values 300, 250, 220, 230: i=1 and i=2 rise, i=3 does
                    // not, so the loop stops with i=3 and groundPoint=2.
                    while (i < _innerPath[key].Count && IsRaising(_innerPath[key][i - 1], _innerPath[key][i]))
                    {
                        trajectorySection.ForegroundPath.LineTo(_innerPath[key][i].X, _innerPath[key][i].Y); // Inner path
                        groundPoint = i;
                        i++;
                    }

                    // Re-draw the last point of the inner path at the beginning of the outer path
                    // Line to all points in opposite direction
                    i--;
                    // After the decrement i equals groundPoint, so in the example the outer points
                    // 2, 1 and 0 are added in reverse, closing the ribbon back toward its start.
                    while (i >= 0)
                    {
                        trajectorySection.ForegroundPath.LineTo(_outerPath[key][i].X, _outerPath[key][i].Y); // Outer path
                        i--;
                    }

                    // Close path
                    trajectorySection.ForegroundPath.Close();

                    // Background shadow
                    // Create a new shadow where the z-axis is downwards
                    // 1. Start at the point where the inner landing path is on the ground
                    // 2. End at the end of the outer path
                    // Note: This means the shadow starts after the bounce and is not observable in the first bounce
                    var j = groundPoint;
                    // The band covers groundPoint to the last point. If the whole phase rises,
                    // groundPoint is the last index and the band collapses to one point.
                    trajectorySection.BackgroundPath.MoveTo(_innerPath[key][groundPoint].X, _innerPath[key][groundPoint].Y);
                    // The first loop leaves j at Count. The second walks back to groundPoint
                    // inclusive, e.g. with 4 points: inner 2, 3, then outer 3, 2.
                    while (j < _innerPath[key].Count)
                    {
                        trajectorySection.BackgroundPath.LineTo(_innerPath[key][j].X, _innerPath[key][j].Y); // Inner path
                        j++;
                    }
                    while (j > groundPoint)
                    {
                        j--;
                        trajectorySection.BackgroundPath.LineTo(_outerPath[key][j].X, _outerPath[key][j].Y); // Outer path
                    }
                    trajectorySection.BackgroundPath.Close();

                    // Draw paths and set colors
                    if (isShadow)
                    {
                        // Shadow
                        var shader = SKShader.CreateLinearGradient(
                            new SKPoint(_innerPath[key][0].X, _innerPath[key][0].Y),
                            new SKPoint(_innerPath[key][_innerPath[key].Count - 1].X, _innerPath[key][_innerPath[key].Count - 1].Y),
                            _shadowGradientColors,
                            new float[] { 0f, 0.65f, 0.85f, 1f },
                            SKShaderTileMode.Clamp);

                        // The shadow gradient runs from the first to the last inner point of the
                        // phase, so the four stops spread along the whole section.
                        if (_shadowPaint == null)
                        {
                            _shadowPaint = new SKPaint()
                            {
                                Shader = shader,
                                IsStroke = false,
                                IsAntialias = true
                            };
                        }
                        else
                        {
                            _shadowPaint.Shader = shader;
                        }

                        // The shadow uses one translucent paint for both paths.
                        trajectorySection.ForegroundPaint = _shadowPaint;
                        trajectorySection.BackgroundPaint = _shadowPaint;
                    }
                    else
                    {
                        // Shader color
                        var shader = SKShader.CreateLinearGradient(
                            new SKPoint(_innerPath[key][2].X, _innerPath[key][2].Y),
                            new SKPoint(_innerPath[key][0].X, _innerPath[key][0].Y),
                            GradientColors(trajectoryColor),
                            new float[] { 0f, 1f },
                            SKShaderTileMode.Clamp);

                        // The shader just built goes from alpha 200 at inner point 2 to alpha 25
                        // at inner point 0, and it clamps beyond them. Only the first few samples
                        // fade; the rest of the section keeps alpha 200.
                        if (_shaderColor == null)
                        {
                            _shaderColor = new SKPaint()
                            {
                                Shader = shader,
                                IsStroke = false,
                                IsAntialias = true
                            };
                        }
                        else
                        {
                            _shaderColor.Shader = shader;
                        }

                        // Color
                        if (_solidColor == null)
                        {
                            // Solid fill at stop 0's colour (alpha 200), used for the phases after
                            // the first.
                            _solidColor = new SKPaint()
                            {
                                Color = GradientColors(trajectoryColor)[0],
                                IsStroke = false,
                                IsAntialias = true
                            };
                        }
                        else
                        {
                            _solidColor.Color = GradientColors(trajectoryColor)[0];
                        }

                        // Color Dark
                        if (_solidColorDark == null)
                        {
                            // Opaque darker fill for the background bands, because ToDark drops
                            // the alpha.
                            _solidColorDark = new SKPaint()
                            {
                                Color = ToDark(GradientColors(trajectoryColor)[0]),
                                IsStroke = false,
                                IsAntialias = true
                            };
                        }
                        else
                        {
                            _solidColorDark.Color = ToDark(GradientColors(trajectoryColor)[0]);
                        }

                        // Only the first drawn section gets the fading gradient. Later bounce
                        // phases use the solid paint. foregroundCount counts drawn sections, not
                        // keys.
                        trajectorySection.ForegroundPaint = foregroundCount == 0 ? _shaderColor : _solidColor;
                        trajectorySection.BackgroundPaint = _solidColorDark;
                    }

                    // Color the Landing Section with something more transparent,
                    // to bank off the animation light effects of the trail,
                    // by putting it on top of the background of the whole trail
                    if (trajectorySection.BackgroundPath != null)
                    {
                        // The band is painted first so the ribbon drawn next overlaps it.
                        r.Canvas.DrawPath(trajectorySection.BackgroundPath, trajectorySection.BackgroundPaint);
                    }

                    // Color
                    if (trajectorySection.ForegroundPath != null)
                    {
                        r.Canvas.DrawPath(trajectorySection.ForegroundPath, trajectorySection.ForegroundPaint);
                    }

                    // Reached only for drawn sections, so skipped phases never become the bridge
                    // source.
                    lastKey = key;
                    foregroundCount++;
                }
            }
        }

        /// <summary>
        /// Caches keyed by TrajectoryId. UpdateTrajectoryPaths fills the 3D ones and the projection
        /// methods fill the 2D ones. Each is cleared at the start of its stage and holds only the
        /// latest call's data.
        /// </summary>
        static readonly Dictionary<Guid, TrajectroyPhases3D> _trajectoryShadowPaths3D = new Dictionary<Guid, TrajectroyPhases3D>();
        static readonly Dictionary<Guid, TrajectoryPath2D> _trajectoryShadowPaths2D = new Dictionary<Guid, TrajectoryPath2D>();
        static readonly Dictionary<Guid, TrajectroyPhases3D> _trajectoryPaths3D = new Dictionary<Guid, TrajectroyPhases3D>();
        static readonly Dictionary<Guid, TrajectoryPath2D> _trajectoryPaths2D = new Dictionary<Guid, TrajectoryPath2D>();

        /// <summary>
        /// Splits each trajectory's samples into phases. The top path is the sample position plus
        /// siteOffset. The shadow path keeps X and Z but puts Y on a ground or landing plane. A
        /// repeated TrajectoryId makes Add throw, so the method logs and returns false with the
        /// caches partly filled.
        /// </summary>
        private static bool UpdateTrajectoryPaths(Dictionary<TrajectoryMetaData, BallPosition[]> currentTrajectories, Vector3 siteOffset, ILogger logger)
        {
            try
            {
                _trajectoryPaths3D.Clear();
                _trajectoryShadowPaths3D.Clear();
                foreach (var tr in currentTrajectories)
                {
                    // Null or empty sample arrays get no entry, so DrawTrajectoryPath later finds
                    // no key and draws nothing for them.
                    if (tr.Value == null || tr.Value.Length == 0)
                    {
                        continue;
                    }
                    var path3dTr = new TrajectroyPhases3D { };
                    var path3dShadowTr = new TrajectroyPhases3D { };

                    // Calculate when the ball hits the ground
                    var metaData = tr.Key;
                    var firstBallPositionY = tr.Value[0].Position.Y.Value;
                    var groundHeight = metaData.GroundHeight;
                    // The lower of the first sample's Y and the ground height, e.g. first Y 0.3
                    // and ground 0 give 0.
                    var lowestY = firstBallPositionY < groundHeight ? firstBallPositionY : groundHeight;
                    // Without a LandingHeight the shadow stays on lowestY.
                    var landingY = metaData.LandingHeight.HasValue ? metaData.LandingHeight.Value : lowestY;

                    // Create path segments
                    var indices = new List<int>() { 0 };
                    // With no EndOfFlightIndex, indices stays {0}, and every sample falls into
                    // phase key 0. With a flight end of 20 and bounce ends of 35 and 50, samples
                    // 0..20 get key 20, 21..35 get key 35, and 36 onward get key 50, through
                    // Last() once the list is used up.
                    if (metaData.EndOfFlightIndex != null)
                    {
                        indices = new List<int>() { metaData.EndOfFlightIndex.Value };
                        if (metaData.EndOfBounceIndexes != null)
                        {
                            indices.AddRange(metaData.EndOfBounceIndexes);
                        }
                    }
                    var i = 0;
                    var phaseIndex = 0;
                    var phaseEndIndex = 0;
                    foreach (var p in tr.Value)
                    {
                        if (phaseIndex < indices.Count)
                        {
                            phaseEndIndex = indices[phaseIndex];
                        }
                        else
                        {
                            phaseEndIndex = indices.Last();
                        }
                        if (i >= phaseEndIndex)
                        {
                            phaseIndex++;
                        }

                        // Calculate top trajectory path
                        path3dTr.TryGetValue(phaseEndIndex, out var top);
                        if (top == null)
                        {
                            top = new List<Vector3>();
                        }

                        // Set the point of the Path 3d
                        var positionTop = new Vector3((float)p.Position.X.Value, (float)p.Position.Y.Value, (float)p.Position.Z.Value);
                        positionTop += siteOffset;
                        top.Add(positionTop);
                        if (!path3dTr.ContainsKey(phaseEndIndex))
                        {
                            path3dTr.Add(phaseEndIndex, top);
                        }

                        // Calculate bottom trajectory shadow path
                        path3dShadowTr.TryGetValue(phaseEndIndex, out var shadow);
                        if (shadow == null)
                        {
                            shadow = new List<Vector3>();
                        }

                        // Set the z-axis to be inverted (move down on the screen for every particle)
                        Vector3 positionBottom;
                        // The shadow height moves linearly from lowestY at time 0 to landingY at
                        // CarryDuration, then holds at landingY. Example: lowestY 0, landingY 2,
                        // carry 4 s, sample at 1 s gives y = 0.5.
                        if (metaData.CarryDuration.HasValue)
                        {
                            // We want the ball to land on the correct plane so we transit from ground to the landing position as Carry is being developed
                            var maxSeconds = metaData.CarryDuration.Value;
                            var y = landingY;
                            if (p.Time.Value <= maxSeconds)
                            {
                                var differenceYInMeters = landingY - lowestY;
                                y = lowestY + ((p.Time.Value / maxSeconds) * differenceYInMeters);
                            }
                            positionBottom = new Vector3((float)p.Position.X.Value, (float)y, (float)p.Position.Z.Value);
                        }
                        else
                        {
                            // A ball that lands on the ground will get the ground height as landing height as well,
                            // if the data provided does not contain enough information
                            positionBottom = new Vector3((float)p.Position.X.Value, (float)lowestY, (float)p.Position.Z.Value);
                        }
                        // The same offset as the top path, so the shadow and the trail share one
                        // world frame.
                        positionBottom += siteOffset;
                        shadow.Add(positionBottom);
                        if (!path3dShadowTr.ContainsKey(phaseEndIndex))
                        {
                            path3dShadowTr.Add(phaseEndIndex, shadow);
                        }
                        // i counts samples in array order, which is how the metadata's phase
                        // indices are measured.
                        i++;
                    }

                    // Add the entire trajectory with indices
                    _trajectoryPaths3D.Add(tr.Key.TrajectoryId, path3dTr);
                    _trajectoryShadowPaths3D.Add(tr.Key.TrajectoryId, path3dShadowTr);
                }
            }
            catch (Exception e)
            {
                logger.LogError("Failed to UpdateTrajectoryPaths: " + e.Message + " StackTrace: " + e.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Projects every 3D point twice, shifted by plus and minus trajectoryWidth along Z, into
        /// inner and outer pixel edges. Each phase therefore gets two lists of equal length, which
        /// TrajectoryPath2D.Draw relies on. The ribbon's width lies along the world Z axis.
        /// </summary>
        private static bool UpdateInnerAndOuterPoints(SkiaRenderer r, float trajectoryWidth, ILogger logger)
        {
            Vector2 innerPoint, outerPoint;
            try
            {
                _trajectoryPaths2D.Clear();
                foreach (var segments in _trajectoryPaths3D)
                {
                    var path = new TrajectoryPath2D { };
                    foreach (var segment in segments.Value)
                    {
                        var pathInsideTr = new List<Vector2>();
                        var pathOutsideTr = new List<Vector2>();
                        foreach (var p3 in segment.Value)
                        {
                            // Inner and outer points of the trajectory
                            r.GetPixelPosition(new Vector3(p3.X, p3.Y, p3.Z + trajectoryWidth), out innerPoint, true);
                            r.GetPixelPosition(new Vector3(p3.X, p3.Y, p3.Z - trajectoryWidth), out outerPoint, true);
                            pathInsideTr.Add(innerPoint);
                            pathOutsideTr.Add(outerPoint);
                        }
                        path.Add(segment.Key, pathInsideTr, pathOutsideTr);
                    }
                    _trajectoryPaths2D.Add(segments.Key, path);
                }
            }
            catch (Exception e)
            {
                logger.LogError("Failed to UpdateInnerAndOuterPoints: " + e.Message + " StackTrace: " + e.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same projection as UpdateInnerAndOuterPoints, but it reads the shadow 3D paths and fills
        /// the shadow 2D cache.
        /// </summary>
        private static bool UpdateShadowInnerAndOuterPoints(SkiaRenderer r, float trajectoryWidth, ILogger logger)
        {
            Vector2 innerPoint, outerPoint;
            try
            {
                _trajectoryShadowPaths2D.Clear();
                foreach (var segments in _trajectoryShadowPaths3D)
                {
                    var path = new TrajectoryPath2D { };
                    foreach (var segment in segments.Value)
                    {
                        var pathInsideTr = new List<Vector2>();
                        var pathOutsideTr = new List<Vector2>();
                        foreach (var p3 in segment.Value)
                        {
                            // Inner and outer points of the trajectory
                            r.GetPixelPosition(new Vector3(p3.X, p3.Y, p3.Z + trajectoryWidth), out innerPoint, true);
                            r.GetPixelPosition(new Vector3(p3.X, p3.Y, p3.Z - trajectoryWidth), out outerPoint, true);
                            pathInsideTr.Add(innerPoint);
                            pathOutsideTr.Add(outerPoint);
                        }
                        path.Add(segment.Key, pathInsideTr, pathOutsideTr);
                    }
                    _trajectoryShadowPaths2D.Add(segments.Key, path);
                }
            }
            catch (Exception e)
            {
                logger.LogError("Failed to UpdateShadowInnerAndOuterPoints: " + e.Message + " StackTrace: " + e.StackTrace);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Public entry point. A null input returns at once. Each stage runs only if the previous
        /// one succeeded, so a failure in any stage means nothing is drawn for that call.
        /// </summary>
        public static void Draw(SkiaRenderer r, Dictionary<TrajectoryMetaData, BallPosition[]> currentTrajectories, Vector3 siteOffset, float trajectoryWidth, SKColor trajectoryColor, ILogger logger)
        {
            if (currentTrajectories == null)
            {
                return;
            }

            // Calculate the trajectory paths 3D, 2D and 2D shadow
            var success = UpdateTrajectoryPaths(currentTrajectories, siteOffset, logger);
            if (success)
            {
                success = UpdateShadowInnerAndOuterPoints(r, trajectoryWidth, logger);
            }
            if (success)
            {
                success = UpdateInnerAndOuterPoints(r, trajectoryWidth, logger);
            }

            if (success)
            {
                // Draw shadow and trajectory paths
                try
                {
                    // Iterates the input keys rather than the caches, so trajectories skipped
                    // earlier simply draw nothing. An exception stops the remaining trajectories
                    // for this call.
                    foreach (var trajectory in currentTrajectories)
                    {
                        // The shadow is drawn before the trail so the trail paints over it.
                        DrawTrajectoryPath(r, trajectory.Key, trajectoryColor, _trajectoryShadowPaths2D, isShadow: true);
                        // A fully transparent trajectory colour suppresses the trail but still
                        // draws the shadow.
                        if (trajectoryColor != SKColors.Transparent)
                        {
                            DrawTrajectoryPath(r, trajectory.Key, trajectoryColor, _trajectoryPaths2D, isShadow: false);
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.LogError("Failed to Draw() trajectory: " + e.Message + " StackTrace: " + e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Looks up the projected path by TrajectoryId. A missing or null entry ends quietly
        /// without drawing.
        /// </summary>
        private static void DrawTrajectoryPath(SkiaRenderer renderer, TrajectoryMetaData metaData, SKColor color, Dictionary<Guid, TrajectoryPath2D> paths, bool isShadow)
        {
            if (!paths.ContainsKey(metaData.TrajectoryId))
            {
                return;
            }
            var p = paths[metaData.TrajectoryId];
            if (p == null)
            {
                return;
            }
            p.Draw(renderer, color, isShadow);
        }
    }
}

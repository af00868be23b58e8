/*
 * Keeps a group of shot panels stacked in rows. The first panel added only records the group's
 * Position. Each later addition reruns the layout, which boxes all ball positions and picks one
 * side for the whole group. It then starts at a corner of that box and steps each panel, in
 * ShotNumber order, one row further along a rotation-dependent axis. Panels are drawn with their
 * own alignment check disabled, so the side chosen here holds. Dispose disposes every panel and
 * empties the list.
 */
#nullable enable

using SkiaSharp;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports {
    /// <summary>
    /// A collection of ShotInfoPanels, which can handle their positions
    /// relative to the initial pivot point, so that they do not overlap
    /// </summary>
    public partial class ShotInfoPanelCollection {
        /// <summary>
        /// Gap between rows in unscaled units, converted with DeviceScale / Scale like the row
        /// height in GetOffset.
        /// </summary>
        private const float Spacing = 2f;
        protected readonly float DeviceScale;
        protected readonly SKSize ImageSize;
        protected readonly int RotationInDegrees;
        /// <summary>
        /// Fixed at construction and used for all bounds and offsets. Draw takes its own scale
        /// argument for the debug text and the panels.
        /// </summary>
        protected readonly float Scale;

        public System.Collections.Immutable.ImmutableList<ShotInfoPanel> Panels { get; private set; } = System.Collections.Immutable.ImmutableList<ShotInfoPanel>.Empty;


        protected SKPoint Position {get;set;}
        public bool DrawDebug { get; set; }

        public ShotInfoPanelCollection(float deviceScale, int rotationInDegrees, float scale, SKSize imageSize) {
            DeviceScale = deviceScale;
            RotationInDegrees = rotationInDegrees;
            ImageSize = imageSize;
            Scale = scale;
        }

        public void Add(IEnumerable<ShotInfoPanel> panels) {
            foreach (var panel in panels.OrderBy(p => p.ShotNumber)) {
                Add(panel);
            }
        }

        /// <summary>
        /// A lone first panel gets no layout and keeps its own placement. A panel already present,
        /// compared by reference, is ignored. Any other addition re-places every panel.
        /// </summary>
        public virtual void Add(ShotInfoPanel panel) {
            if (!Panels.Any()) {
                Position = panel.Position;
                Panels = Panels.Add(panel);
                return;
            }
            if (Panels.Any(x => x == panel)) { return; }
            Panels = Panels.Add(panel);

            UpdatePositions();
        }

        /// <summary>
        /// Each panel's side is set before MoveTo, so it lays out with the group's alignment. Each
        /// next anchor adds that panel's row step; for example, at rotation 0 with DeviceScale 2
        /// and Scale 1, a panel without a sub-label moves the next one down by 44 + 4 = 48.
        /// </summary>
        protected virtual void UpdatePositions() {
            var originRect = GetOriginRect();
            var isLeft = IsLeftAligned(originRect);

            var initialPosition = GetInitialPos(originRect, isLeft);
            // MoveTo uses this first anchor as its reference point.
            Position = initialPosition;
            foreach (var panel in Panels.OrderBy(p => p.ShotNumber)) {
                panel.IsLeftAligned = isLeft;
                panel.MoveTo(initialPosition);
                var offset = GetOffset(panel);
                initialPosition += offset;
            }
        }

        /// <summary>
        /// Picks a corner of the origin rect, since MidX - halfWidth is its Left and MidY -
        /// halfHeight its Top. At rotation 0, a left-aligned stack starts at the top-left corner
        /// and a right-aligned one at the top-right. Any rotation other than 90, 180 and 270 uses
        /// the rotation-0 corners.
        /// </summary>
        protected virtual SKPoint GetInitialPos(SKRect originRect, bool isLeft) {
            var halfWidth = originRect.Width * 0.5f;
            var halfHeight = originRect.Height * 0.5f;
            var initialPosition = RotationInDegrees switch {
                90 => isLeft ? new SKPoint(originRect.MidX - halfWidth, originRect.MidY + halfHeight) : new SKPoint(originRect.MidX - halfWidth, originRect.MidY - halfHeight),
                180 => isLeft ? new SKPoint(originRect.MidX + halfWidth, originRect.MidY + halfHeight) : new SKPoint(originRect.MidX - halfWidth, originRect.MidY + halfHeight),
                270 => isLeft ? new SKPoint(originRect.MidX + halfWidth, originRect.MidY - halfHeight) : new SKPoint(originRect.MidX + halfWidth, originRect.MidY + halfHeight),
                _ => isLeft ? new SKPoint(originRect.MidX - halfWidth, originRect.MidY - halfHeight) : new SKPoint(originRect.MidX + halfWidth, originRect.MidY - halfHeight),
            };

            return initialPosition;
        }

        /// <summary>
        /// Like a single panel, the stack extends toward the image centre, judged from the centre of
        /// the combined ball area along the axis that reads horizontally after rotation.
        /// </summary>
        public virtual bool IsLeftAligned(SKRect originRect) {
            return RotationInDegrees switch {
                90 => originRect.MidY < (ImageSize.Height * 0.5f),
                180 => originRect.MidX > (ImageSize.Width * 0.5f),
                270 => originRect.MidY > (ImageSize.Height * 0.5f),
                _ => originRect.MidX < (ImageSize.Width * 0.5f),
            };
        }

        /// <summary>
        /// Bounds of small circles around each ball, with radius OriginDotRadius * DeviceScale /
        /// Scale; for example, 5 * 2 / 4 = 2.5.
        /// </summary>
        protected SKRect GetOriginRect() {
            using var outerRect = new SKPath();
            foreach (var panel in Panels) {
                outerRect.AddCircle(panel.BallPosition.X, panel.BallPosition.Y, ShotInfoPanel.OriginDotRadius * DeviceScale / Scale, SKPathDirection.Clockwise);
            }
            return outerRect.Bounds;
        }

        /// <summary>
        /// Shifts every panel by point minus the group's Position. Position itself is left as it
        /// was.
        /// </summary>
        public void MoveTo(SKPoint point) {
            var distancePosition = point - Position;
            foreach (var panel in Panels) {
                var newPos = panel.Position + distancePosition;
                panel.MoveTo(newPos);
            }
        }

        /// <summary>
        /// Row step: the fixed panel height, or the unrotated bounds height for a panel with a
        /// sub-label, plus Spacing. The step goes along +Y at rotation 0, +X at 90, -Y at 180 and
        /// -X at 270.
        /// </summary>
        protected virtual SKPoint GetOffset(ShotInfoPanel panel) {
            var height = ShotInfoPanel.Height * DeviceScale / Scale;
            if (panel.HasSubLabel) {
                height = panel.GetBounds(Scale, applyRotation: false).Height;
            }
            height += Spacing * DeviceScale / Scale;
            return RotationInDegrees switch {
                90 => new SKPoint(height, 0),
                180 => new SKPoint(0, -height),
                270 => new SKPoint(-height, 0),
                _ => new SKPoint(0, height),
            };
        }

        /// <summary>
        /// Draws nothing for an empty list. Debug shapes go underneath the panels, which are drawn
        /// in ShotNumber order with isInCollection set so they keep the side chosen here.
        /// </summary>
        public void Draw(SKCanvas canvas, float scale) {
            if (Panels == null || !Panels.Any()) { return; }
            if (DrawDebug) {
                DrawDebugStyle(canvas, scale);
            }
            foreach (var panel in Panels.OrderBy(x => x.ShotNumber)) {
                panel.Draw(canvas, scale, isInCollection: true);
            }
        }

        /// <summary>
        /// Cyan marks the combined panel bounds and the starting anchor, and yellow the origin rect
        /// around the balls. All of these use the stored Scale except the corner text size.
        /// </summary>
        private void DrawDebugStyle(SKCanvas canvas, float scale) {
            var rect = GetBounds();

            var textSize = 10f * DeviceScale / scale;
            var boundsTextPaint = new SKPaint {
                IsAntialias = true,
                TextSize = textSize,
                TextAlign = SKTextAlign.Left,
                Color = SKColors.Cyan,
                FakeBoldText = true
            };

            canvas.DrawText("L", new SKPoint(rect.Left, rect.Top), boundsTextPaint);
            canvas.DrawText("B", new SKPoint(rect.Left, rect.Bottom + textSize), boundsTextPaint);

            boundsTextPaint.TextAlign = SKTextAlign.Right;
            canvas.DrawText("T", new SKPoint(rect.Right, rect.Top), boundsTextPaint);
            canvas.DrawText("R", new SKPoint(rect.Right, rect.Bottom + textSize), boundsTextPaint);

            canvas.DrawRect(GetBounds(), new SKPaint {
                IsAntialias = true,
                Color = SKColors.Cyan,
                IsStroke = true,
                StrokeWidth = DeviceScale
            });

            canvas.DrawRect(GetOriginRect(), new SKPaint {
                IsAntialias = true,
                Color = SKColors.Yellow,
                IsStroke = true,
                StrokeWidth = DeviceScale
            });

            var originRect = GetOriginRect();
            var isLeft = IsLeftAligned(originRect);

            var initialPosition = GetInitialPos(originRect, isLeft);
            canvas.DrawCircle(initialPosition, ShotInfoPanel.OriginDotRadius * DeviceScale/Scale, new SKPaint {
                IsAntialias = true,
                Color = SKColors.Cyan,
                IsStroke = false
            });
        }

        /// <summary>
        /// Axis-aligned union of every panel's rotated, scaled bounds at the stored Scale.
        /// </summary>
        public SKRect GetBounds() {
            using var path = new SKPath();
            foreach (var panel in Panels) {
                path.AddRect(panel.GetBounds(Scale), SKPathDirection.Clockwise);
            }
            return path.Bounds;
        }

        /// <summary>
        /// Tests one panel's box against the whole group's box, not against each panel in it.
        /// </summary>
        public bool IntersectsWith(ShotInfoPanel panel) {
            var rect = panel.GetBounds(Scale);
            var newRect = GetBounds();
            return rect.IntersectsWith(newRect);
        }

        /// <summary>
        /// Disposes each panel, then empties the list, so a second call finds nothing to dispose.
        /// </summary>
        public void Dispose() {
            if(Panels == null) { return; }
            foreach(var panel in Panels) {
                panel.Dispose();
            }
            Panels = Panels.Clear();
        }
    }
}

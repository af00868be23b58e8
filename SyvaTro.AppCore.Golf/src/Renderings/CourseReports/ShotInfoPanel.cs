/*
 * Lays out and draws one shot's label panel on a SkiaSharp canvas. The panel holds an indicator
 * circle, info text, a separator, distance and unit text, a background and an optional sub-label.
 * Each text setter copies its value into the child label and reruns the layout. The layout places
 * the children left to right in device units from Position, then shifts them all to one side of
 * it. Drawing scales by 1/scale and rotates around Position, so the panel keeps its on-screen size
 * on a zoomed canvas; GetBounds applies the same transforms to report where it lands. When drawn
 * alone, the panel first picks its side from where it sits in ImageSize and flips if it would
 * leave the image.
 */
#nullable enable

using SkiaSharp;
using System;
using System.Linq;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports {
    public class ShotInfoPanel: IDisposable {

        private static readonly SKColor _shotNumberTextColor = SKColors.White;
        private static readonly SKColor _textColor = SKColor.Parse("#414141");
        /// <summary>
        /// Radius of the anchor dot in unscaled units. GetBounds adds a circle of this radius
        /// around Position, so the bounds include the anchor even when the panel is shifted away
        /// from it.
        /// </summary>
        public const float OriginDotRadius = 5f;

        /// <summary>
        /// Multiplies every size and margin in the layout, so all child coordinates are in device
        /// units until Draw scales them by 1/scale.
        /// </summary>
        private readonly float _deviceScale;
        /// <summary>
        /// Rotates drawing around Position and picks which image axis decides the side in
        /// UpdateAlignment. The switch there has arms only for 0, 90, 180 and 270; any other value
        /// matches no arm and throws.
        /// </summary>
        private readonly int _rotationInDegrees;
        private readonly ShotInfoCircle _shotIndicatorCircle;
        private readonly ShotInfoLabel _infoLabel;
        private readonly ShotInfoSeparatorLine _separatorLine;
        private readonly ShotInfoLabel _distanceLabel;
        private readonly ShotInfoLabel _unitLabel;
        private readonly ShotInfoSubLabel _subInfo;
        private readonly ShotInfoBackground _background;
        /// <summary>
        /// The string fields hold null until their setters run. UpdateLayout copies all five into
        /// the child labels on every change. In UpdatePositions a null distance or unit counts as
        /// empty, like "".
        /// </summary>
        private string _info = null!;
        private string _distance = null!;
        private string _unit = null!;
        private string _shotIndicator = null!;
        private string _subLabelText = null!;
        private bool _isLeftAligned;
        private bool _isStacked;
        public bool DrawDebug { get; set; }

        /// <summary>
        /// Setting either flag reruns UpdatePositions at once. IsStacked does not change any
        /// position; it only changes which parts Draw paints.
        /// </summary>
        public bool IsLeftAligned {
            get => _isLeftAligned; set {
                _isLeftAligned = value;
                UpdatePositions();
            }
        }

        public bool IsStacked {
            get => _isStacked; set {
                _isStacked = value;
                UpdatePositions();
            }
        }

        /// <summary>
        /// Does not trigger a layout. It only decides whether Draw paints the sub-label and whether
        /// GetBounds includes it.
        /// </summary>
        public bool HasSubLabel { get; set; }

        /// <summary>
        /// The collection orders panels by this number when laying them out and drawing them.
        /// </summary>
        public int ShotNumber { get; set; }
        /// <summary>
        /// Panel height in unscaled units. The sub-label hangs half of it below Position, and the
        /// collection uses it, times DeviceScale / Scale, as the row step for panels without a
        /// sub-label.
        /// </summary>
        public const float Height = 22f;

        public string ShotIndicator {
            get => _shotIndicator;
            set {
                _shotIndicator = value;
                _shotIndicatorCircle.Label.Text = _shotIndicator;
                UpdateLayout();
            }
        }

        public string Info {
            get {
                return _info;
            }
            set {
                _info = value;
                _infoLabel.Text = _info;
                UpdateLayout();
            }
        }

        public string Distance {
            get {
                return _distance;
            }
            set {
                _distance = value;
                _distanceLabel.Text = _distance;
                UpdateLayout();
            }
        }

        public string Unit {
            get {
                return _unit;
            }
            set {
                _unit = value;
                _unitLabel.Text = _unit;
                UpdateLayout();
            }
        }

        public string SubLabelText {
            get => _subLabelText;
            set {
                _subLabelText = value;
                _subInfo.Label.Text = _subLabelText;
                UpdateLayout();
            }
        }

        /// <summary>
        /// Anchor for the layout and for the draw transforms. Setting it directly does not rerun
        /// the layout; MoveTo does.
        /// </summary>
        public SKPoint Position { get; set; }

        /// <summary>
        /// UpdateAlignment compares Position with the halves of this size and checks the panel's
        /// bounds against it, so it must be set before a panel is drawn on its own.
        /// </summary>
        public SKSize ImageSize { get; set; }

        /// <summary>
        /// Fixed at construction to the first anchor, so it still marks the ball after MoveTo moves
        /// Position. The collection builds its origin rectangle from it.
        /// </summary>
        public SKPoint BallPosition { get; }
        public const float StackedOffset = 22f;
        public string? StackId { get; set; }

        /// <summary>
        /// Only text sizes and colours are set here. No layout runs until a text setter, MoveTo or
        /// an alignment flag calls UpdatePositions.
        /// </summary>
        public ShotInfoPanel(float deviceScale, SKTypeface typeface, SKTypeface subLabelTypeface, int rotationInDegrees, SKPoint position) {
            _deviceScale = deviceScale;
            _rotationInDegrees = rotationInDegrees;
            BallPosition = position;
            Position = position;

            _shotIndicatorCircle = new ShotInfoCircle(deviceScale, typeface);
            _infoLabel = new ShotInfoLabel(typeface);
            _separatorLine = new ShotInfoSeparatorLine(_deviceScale);
            _distanceLabel = new ShotInfoLabel(typeface);
            _unitLabel = new ShotInfoLabel(typeface);
            _subInfo = new ShotInfoSubLabel(deviceScale, subLabelTypeface);

            // Font sizes are scaled by deviceScale once here. For example, with deviceScale 2 the
            // info and distance text are 30 and the unit text 26.
            _shotIndicatorCircle.Label.TextPaint.TextSize = 11f * _deviceScale;
            _shotIndicatorCircle.Label.TextPaint.Color = _shotNumberTextColor;

            _infoLabel.TextPaint.TextSize = 15f * _deviceScale;
            _infoLabel.TextPaint.Color = _textColor;
            _distanceLabel.TextPaint.TextSize = 15f * _deviceScale;
            _distanceLabel.TextPaint.Color = _textColor;
            _unitLabel.TextPaint.TextSize = 13f * _deviceScale;
            _unitLabel.TextPaint.Color = _textColor;
            _subInfo.Label.TextPaint.TextSize = 9f * _deviceScale;
            _subInfo.Label.TextPaint.Color = _textColor;

            _background = new ShotInfoBackground(_deviceScale);
        }

        /// <summary>
        /// Outside a collection the panel picks its side on every draw. Inside one, the collection
        /// has already set IsLeftAligned, so that step is skipped. Debug mode replaces the normal
        /// drawing entirely.
        /// </summary>
        public void Draw(SKCanvas canvas, float scale, bool isInCollection = false) {
            if (!isInCollection) {
                UpdateAlignment(scale);
            }
            if (DrawDebug) {
                DrawDebugStyle(canvas, scale, isInCollection);
                return;
            }
            canvas.Save();

            // Shrinking by 1/scale around Position keeps device-unit sizes constant on screen when
            // the canvas is zoomed by scale; for example, scale 2 halves them. Rotation then turns
            // the panel about the same anchor, and Restore undoes both.
            canvas.Scale(1f / scale, 1f / scale, Position.X, Position.Y);
            canvas.RotateDegrees(_rotationInDegrees, Position.X, Position.Y);

            // The sub-label is painted before the background, so the background covers any overlap
            // between them.
            if (HasSubLabel) {
                _subInfo.Draw(canvas);
            }

            _background.Draw(canvas);
            _shotIndicatorCircle.Draw(canvas);

            // A stacked panel shows only its background and indicator circle.
            if (!IsStacked) {
                _infoLabel.Draw(canvas);
                _separatorLine.Draw(canvas);
                _distanceLabel.Draw(canvas);
                _unitLabel.Draw(canvas);
            }

            canvas.Restore();
        }

        private void DrawDebugStyle(SKCanvas canvas, float scale, bool isInCollection) {
            // The corner letters mark the rotated, scaled bounds in canvas units, so their text
            // size is divided by scale. The coordinate text inside the transformed block uses
            // device units.
            var rect = GetBounds(scale);

            var textSize = 10f * _deviceScale / scale;
            using var boundsTextPaint = new SKPaint {
                IsAntialias = true,
                TextSize = textSize,
                TextAlign = SKTextAlign.Left,
                Color = SKColors.Magenta,
                FakeBoldText = true
            };

            if (!isInCollection) {
                canvas.DrawText("L", new SKPoint(rect.Left, rect.Top), boundsTextPaint);
                canvas.DrawText("B", new SKPoint(rect.Left, rect.Bottom + textSize), boundsTextPaint);

                boundsTextPaint.TextAlign = SKTextAlign.Right;
                canvas.DrawText("T", new SKPoint(rect.Right, rect.Top), boundsTextPaint);
                canvas.DrawText("R", new SKPoint(rect.Right, rect.Bottom + textSize), boundsTextPaint);
            }

            canvas.Save();

            canvas.Scale(1f / scale, 1f / scale, Position.X, Position.Y);
            canvas.RotateDegrees(_rotationInDegrees, Position.X, Position.Y);
            _background.DrawDebug(canvas, isInCollection);
            _shotIndicatorCircle.Draw(canvas);
            canvas.DrawCircle(Position, OriginDotRadius, new SKPaint {
                IsAntialias = true,
                Color = SKColors.Magenta
            });

            boundsTextPaint.TextSize = 12f * _deviceScale;
            boundsTextPaint.TextAlign = IsLeftAligned ? SKTextAlign.Left : SKTextAlign.Right;
            // The coordinate text sits 10 units right of the anchor when left-aligned and 10 units
            // left otherwise, lowered by half the corner text size.
            var xPos = IsLeftAligned ? Position.X + 10f : Position.X - 10f;
            var labelPoint = new SKPoint(xPos, Position.Y + textSize * 0.5f);

            if (!isInCollection) {
                canvas.DrawText($"{Position.X:0} / {Position.Y:0}", labelPoint, boundsTextPaint);
            }

            canvas.Restore();
        }

        /// <summary>
        /// Unlike setting Position, this also lays out the children again at the new anchor;
        /// BallPosition stays unchanged.
        /// </summary>
        public void MoveTo(SKPoint newPos) {
            Position = newPos;
            UpdatePositions();
        }

        /// <summary>
        /// Copies every text again, not only the one that changed, before repositioning.
        /// </summary>
        private void UpdateLayout() {
            _shotIndicatorCircle.Label.Text = ShotIndicator;
            _infoLabel.Text = Info;
            _distanceLabel.Text = Distance;
            _unitLabel.Text = Unit;
            _subInfo.Label.Text = SubLabelText;
            UpdatePositions();
        }

        /// <summary>
        /// First picks the side from which half of the image holds the anchor; for example,
        /// rotation 0, width 1000 and X 300 give true. The setter lays out at once, so the bounds
        /// check sees the new side. If those bounds, cast to whole pixels, are not inside the
        /// image, the side is flipped once, and the flipped layout is not checked again.
        /// </summary>
        public void UpdateAlignment(float scale) {
            IsLeftAligned = _rotationInDegrees switch {
                0 => Position.X < (ImageSize.Width * 0.5f),
                90 => Position.Y < (ImageSize.Height * 0.5f),
                180 => Position.X > (ImageSize.Width * 0.5f),
                270 => Position.Y > (ImageSize.Height * 0.5f)
            };

            var srcRect = new SKRect(0, 0, ImageSize.Width, ImageSize.Height);
            if (!srcRect.Contains(GetBoundsI(scale))) {
                IsLeftAligned = !IsLeftAligned;
            }
        }

        /// <summary>
        /// Builds the row left to right from Position: indicator circle, info label, optional
        /// separator, distance, unit. Each X is the previous label's measured width plus a margin,
        /// and the total becomes the background width. With deviceScale 1, the circle's Location
        /// (its centre) sits 12 past the anchor: 9 padding plus 3 margin.
        /// </summary>
        private void UpdatePositions() {
            var distanceLabelSeperatorMargin = 3f * _deviceScale;
            var infoLabelSeperatorMargin = 4f * _deviceScale;
            var indicatorDistanceMargin = 5f * _deviceScale;
            var distanceLabelMargin = 9f * _deviceScale;
            var backgroundOffset = new SKPoint(10f * _deviceScale, 0f);

            var backgroundPosition = Position;
            _background.Position = backgroundPosition;

            var paddingLeft = 9f * _deviceScale;
            var indicatorLeft = backgroundPosition.X + paddingLeft + distanceLabelSeperatorMargin;
            _shotIndicatorCircle.Location = new SKPoint(indicatorLeft, backgroundPosition.Y);

            // The circle's width is its diameter in device units, so half of it reaches the
            // circle's right edge before the margin.
            var infoLabelLeft = _shotIndicatorCircle.Location.X + ShotInfoCircle.Width * _deviceScale * 0.5f + indicatorDistanceMargin;
            var infoPos = _infoLabel.Measure();
            _infoLabel.Location = new SKPoint(infoLabelLeft, backgroundPosition.Y + infoPos.MidY);

            var margin = 0f;
            // Without a distance, the separator is hidden and its margin dropped, so the distance
            // and unit labels start right after the info text.
            if (!string.IsNullOrEmpty(_distanceLabel.Text)) {
                _separatorLine.Hidden = false;
                _separatorLine.Location = new SKPoint(_infoLabel.Location.X + infoPos.Width + infoLabelSeperatorMargin, Position.Y);
                margin = distanceLabelMargin;
            }
            else {
                _separatorLine.Hidden = true;
            }

            // The distance label starts after the info width plus a margin: 9 * deviceScale when
            // the separator shows, else 0. The separator itself sits 4 * deviceScale past the info
            // text, inside that gap.
            var distPos = _infoLabel.Location.X + infoPos.Width + margin;
            infoPos = _distanceLabel.Measure();
            _distanceLabel.Location = new SKPoint(distPos, backgroundPosition.Y + infoPos.MidY);

            margin = 0f;
            if (!string.IsNullOrEmpty(_unitLabel.Text)) {
                margin = distanceLabelSeperatorMargin;
            }

            // The unit label uses the distance label's MidY, not its own, so both get the same
            // vertical offset.
            var unitPos = _distanceLabel.Location.X + infoPos.Width + margin;
            _unitLabel.Location = new SKPoint(unitPos, backgroundPosition.Y + infoPos.MidY);

            infoPos = _unitLabel.Measure();
            // Width runs from the anchor to the unit's right edge plus 9 * deviceScale of right
            // padding. For example, anchor X 100, unit right edge 180 and deviceScale 1 give 89.
            var width = _unitLabel.Location.X + infoPos.Width + distanceLabelMargin - backgroundPosition.X;

            // The sub-label is centred horizontally under the background. Its top-left Location is
            // placed half the panel height below the anchor line.
            var centerX = Position.X + width * 0.5f - _subInfo.Measure().Width * 0.5f;
            _subInfo.Location = new SKPoint(centerX, backgroundPosition.Y + Height * _deviceScale * 0.5f);
            _background.Width = width;

            // Everything was laid out to the right of the anchor. Left alignment moves the whole
            // group left by the background width plus 10 * deviceScale; otherwise it moves right
            // by 10 * deviceScale.
            OffsetAll(IsLeftAligned ? new SKPoint(-_background.Width - backgroundOffset.X, 0f) : backgroundOffset);
        }

        /// <summary>
        /// Shifts every child but not Position, so the next UpdatePositions rebuilds from the
        /// anchor and drops any offset added here.
        /// </summary>
        public void OffsetAll(SKPoint offset) {
            _background.Position += offset;
            _infoLabel.Location += offset;
            _shotIndicatorCircle.Location += offset;
            _separatorLine.Location += offset;
            _distanceLabel.Location += offset;
            _unitLabel.Location += offset;
            _subInfo.Location += offset;
        }

        /// <summary>
        /// Combines the anchor dot, the background frame and, when shown, the sub-label. It applies
        /// Draw's rotation and 1/scale shrink around Position and returns the axis-aligned box of
        /// the result, so a 90-degree rotation swaps width and height. Passing applyRotation false
        /// gives the unrotated extent, which the collection uses for row heights.
        /// </summary>
        public SKRect GetBounds(float scale, bool applyRotation = true) {
            if (_background == null) { return new SKRect(); }
            var bounds = _background.GetFrame();
            using var path = new SKPath();
            path.AddCircle(Position.X, Position.Y, OriginDotRadius, SKPathDirection.Clockwise);
            path.AddRect(bounds, SKPathDirection.Clockwise);
            if (HasSubLabel) {
                path.AddRect(_subInfo.Measure(), SKPathDirection.Clockwise);
            }
            if (applyRotation) {
                var rotMatrix = SKMatrix.CreateRotationDegrees(_rotationInDegrees, Position.X, Position.Y);
                path.Transform(rotMatrix);
            }
            var scaleMatrix = SKMatrix.CreateScale(1f / scale, 1f / scale, Position.X, Position.Y);
            path.Transform(scaleMatrix);
            return path.Bounds;
        }

        /// <summary>
        /// Casts each edge to int, which truncates toward zero.
        /// </summary>
        public SKRectI GetBoundsI(float scale) {
            var bounds = GetBounds(scale);
            return new SKRectI((int)bounds.Left, (int)bounds.Top, (int)bounds.Right, (int)bounds.Bottom);
        }

        /// <summary>
        /// Compares axis-aligned boxes, so rotated panels can report an overlap even where their
        /// shapes do not touch.
        /// </summary>
        public bool IntersectsWith(ShotInfoPanel otherPanel, float scale) {
            var rect = GetBounds(scale);
            var newRect = otherPanel.GetBounds(scale);
            return rect.IntersectsWith(newRect);
        }

        public void Dispose() {
            _infoLabel?.Dispose();
            _distanceLabel?.Dispose();
            _unitLabel?.Dispose();
        }
    }

}

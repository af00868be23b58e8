/*
 * Turns an ordered set of shot labels into info panels over a course image and draws them. Update
 * rebuilds everything: it disposes the previous panels and builds one ShotInfoPanel per label. It
 * then lays them out in three steps: panels sharing a non-blank StackId become stacks, overlapping
 * remaining panels are merged into collections, and the rest stay single. Render draws singles,
 * then collections, then stacks. Before drawing, it reruns Update with the stored labels when
 * Scale, or the rotation taken from AngleInRadians, has changed since the last layout. The layout
 * lists are ImmutableList fields that each step replaces with a new list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.Golf.CourseReports;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Interfaces;

namespace SyvaTro.AppCore.Golf.Renderings.CourseReports
{
    public class ScoreInfoRendering : ISkia2dRendering, IChildRendering, IDisposable, ITouchable
    {
        /// <summary>
        /// Raised with true after each Update and SetDebug so the host redraws; it is also raised
        /// from inside Render when the layout is rebuilt there.
        /// </summary>
        public event EventHandler<bool> RequestUpdate;

        public bool IsDebug { get; private set; }
        public int ZIndex { get; set; }
        public bool Hidden { get; }
        public bool NeedsUpdate { get; set; }
        public float AngleInRadians { get; set; }
        public SKPoint Center { get; set; }

        public float Scale
        {
            get => _scale;
            set
            {
                // The flag is ORed, so a pending invalidation survives a later tiny change; only
                // LayoutPanels clears it. A change of 0.001 or less, e.g. 1.0 to 1.0005, is stored
                // but does not trigger a relayout.
                _invalidateLayout |= Math.Abs(value - _scale) > 0.001f;
                _scale = value;
            }
        }

        public float DeviceScale { get; set; }

        private readonly SKTypeface _labelTypeface;
        private readonly SKTypeface _subLabelTypeface;
        private bool _isDisposed;

        /// <summary>
        /// Last labels given to Update, kept so a rotation or scale change can rebuild the layout;
        /// null means no panels are drawn.
        /// </summary>
        private IOrderedEnumerable<ShotLabel> _shotLabels;
        private SKSize _currentImageSize;
        private float _scale;
        private bool _invalidateLayout;
        /// <summary>
        /// Rotation at the last Update, normalized by CurrentRotationInDegrees;
        /// InvalidateLayoutIfNeeded compares it with the live angle.
        /// </summary>
        private int _currentRotationInDegrees;

        public ScoreInfoRendering(SKTypeface labelTypeface, SKTypeface subLabelTypeface)
        {
            _labelTypeface = labelTypeface;
            _subLabelTypeface = subLabelTypeface;
            _shotInfos = ImmutableList<ShotInfoPanel>.Empty;
        }

        /// <summary>
        /// Rotation and image size are stored before panels are built because the factories and the
        /// layout read them. CleanUp runs first so the old panels are disposed and _shotInfos
        /// starts empty before new panels are added.
        /// </summary>
        public void Update(IOrderedEnumerable<ShotLabel> labels, SKSize imageSize)
        {
            _shotLabels = labels;
            _currentRotationInDegrees = CurrentRotationInDegrees();
            _currentImageSize = imageSize;
            CleanUp();

            // Null labels leave no panels, but the host is still asked to redraw so the old panels
            // disappear.
            if (_shotLabels is null)
            {
                NeedsUpdate = true;
                RequestUpdate?.Invoke(this, true);
                return;
            }

            // Panels get the rotation through ToReadableRotation, e.g. a stored 90 becomes 270;
            // collections and stacks later get the stored value itself.
            int readableRotation = ToReadableRotation(_currentRotationInDegrees);
            foreach (ShotLabel label in labels)
            {
                ShotInfoPanel panel;
                switch (label.Type)
                {
                    case ShotLabelType.Alert:
                        panel = CreateAlert(label, readableRotation);
                        break;
                    case ShotLabelType.FinishIndicator:
                        panel = CreateFinishIndicator(label, readableRotation);
                        break;
                    case ShotLabelType.ShotIndicator:
                        panel = CreateShotIndicator(label, readableRotation);
                        break;
                    // Any other label type aborts the update before layout; panels already built
                    // in this call stay in _shotInfos.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                _shotInfos = _shotInfos.Add(panel);
            }

            LayoutPanels(_shotInfos);
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
        }

        /// <summary>
        /// Alerts show the label's ShotIndicator and ShotIndicatorString and get no SubLabelText,
        /// so PreparePanels sets HasSubLabel to false for them.
        /// </summary>
        private ShotInfoPanel CreateAlert(ShotLabel label, int readableRotation)
        {
            var result = new ShotInfoPanel(DeviceScale, _labelTypeface, _subLabelTypeface, readableRotation, label.Position)
            {
                Position = label.Position,
                ImageSize = _currentImageSize,
                ShotNumber = label.ShotNumber,
                ShotIndicator = label.ShotIndicator,
                Info = label.ShotIndicatorString,
                StackId = label.StackId
            };

            return result;
        }

        /// <summary>
        /// Like an alert, but it also carries the label's sub-label text.
        /// </summary>
        private ShotInfoPanel CreateFinishIndicator(ShotLabel label, int readableRotation)
        {
            var result = new ShotInfoPanel(DeviceScale, _labelTypeface, _subLabelTypeface, readableRotation, label.Position)
            {
                Position = label.Position,
                ImageSize = _currentImageSize,
                ShotNumber = label.ShotNumber,
                ShotIndicator = label.ShotIndicator,
                Info = label.ShotIndicatorString,
                SubLabelText = label.SubLabel,
                StackId = label.StackId
            };

            return result;
        }

        /// <summary>
        /// Uses the shot number as the indicator text and the club as Info, and adds distance and
        /// unit.
        /// </summary>
        private ShotInfoPanel CreateShotIndicator(ShotLabel label, int readableRotation)
        {
            var result = new ShotInfoPanel(DeviceScale, _labelTypeface, _subLabelTypeface, readableRotation, label.Position)
            {
                Position = label.Position,
                ImageSize = _currentImageSize,
                ShotNumber = label.ShotNumber,
                ShotIndicator = label.ShotNumber.ToString(),
                Info = label.Club,
                Distance = label.Distance,
                Unit = label.DistanceUnit,
                SubLabelText = label.SubLabel,
                StackId = label.StackId
            };

            return result;
        }

        public void Render(SKCanvas canvas)
        {
            // The debug overlay is drawn even when there are no labels or the instance is
            // disposed.
            if (IsDebug)
                DrawDebug(canvas);

            if (_shotLabels is null || _isDisposed)
                return;

            // May rebuild every panel through Update before drawing, which disposes the previous
            // ones.
            InvalidateLayoutIfNeeded();

            // Later groups paint over earlier ones, so stacks end up on top of collections and
            // collections on top of single panels.
            foreach (var panel in _singlePanels)
            {
                panel.DrawDebug = IsDebug;
                panel.Draw(canvas, Scale, false);
            }

            foreach (var collection in _collections)
            {
                if (collection is null)
                    continue;

                collection.DrawDebug = IsDebug;
                collection.Draw(canvas, Scale);
            }

            foreach (var stack in _stacks)
            {
                if (stack is null)
                    continue;

                stack.DrawDebug = IsDebug;
                stack.Draw(canvas, Scale);
            }
            // Cleared last, so a rebuild inside this call that set it to true does not leave it
            // set.
            NeedsUpdate = false;
        }

        /// <summary>
        /// A rotation change marks the layout invalid just as a scale change does. Rebuilding
        /// through Update refreshes _currentRotationInDegrees, so the check stays quiet until the
        /// angle moves again.
        /// </summary>
        private void InvalidateLayoutIfNeeded()
        {
            if (_currentRotationInDegrees != CurrentRotationInDegrees())
                _invalidateLayout = true;

            if (_invalidateLayout && _shotLabels is not null)
                Update(_shotLabels, _currentImageSize);
        }

        /// <summary>
        /// Touch is not handled: every event returns null.
        /// </summary>
        public object OnTouch(Guid touchEventId, float x, float y, TouchActionType touchActionType)
        {
            return null;
        }

        /// <summary>
        /// Disposes the built panels and the collections and empties both lists; _singlePanels and
        /// _stacks are replaced by the next LayoutPanels.
        /// </summary>
        private void CleanUp()
        {
            foreach (var info in _shotInfos)
                info.Dispose();

            foreach (var collection in _collections)
                collection.Dispose();

            _shotInfos = ImmutableList<ShotInfoPanel>.Empty;
            _collections = ImmutableList<ShotInfoPanelCollection>.Empty;
        }

        /// <summary>
        /// Negates the normalized angle and maps it back: 90 gives -90 then 270, 270 gives -270
        /// then 90, and 180 stays 180. Angles that are not quarter turns, such as 45, stay negative
        /// (-45).
        /// </summary>
        private static int ToReadableRotation(int currentRotationInDegrees)
        {
            // Remember rotation is counter clock
            // If the GolfMap has rotation -90 degrees, this mean is 'looks' like 270 degrees
            var counterClockWiseValue = currentRotationInDegrees * -1;

            var readableValue = ToAbsolut(counterClockWiseValue);
            return readableValue;
        }

        private int CurrentRotationInDegrees()
        {
            // Rounds to whole degrees, so -1.5708 radians gives -90 and then 270 through
            // ToAbsolut.
            var currentRotationInDegrees = (int)Math.Round(SkiaHelper.RadiansToDegrees(AngleInRadians));
            int absoluteValue = ToAbsolut(currentRotationInDegrees);
            return absoluteValue;
        }

        /// <summary>
        /// Only the exact values -90, -180 and -270 are mapped to positive equivalents; any other
        /// value, such as -45 or 360, is returned unchanged.
        /// </summary>
        private static int ToAbsolut(int rotationInDegrees)
        {
            if (rotationInDegrees == -90)
                rotationInDegrees = 270;
            if (rotationInDegrees == -180)
                rotationInDegrees = 180;
            if (rotationInDegrees == -270)
                rotationInDegrees = 90;
            return rotationInDegrees;
        }

        /// <summary>
        /// Sets _isDisposed first so Render stops drawing panels, then disposes the label typeface
        /// and the current panels and collections.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            _labelTypeface?.Dispose();
            CleanUp();
        }

        /// <summary>
        /// Draws a magenta line across the middle of the image, the letters L and B at the top-left
        /// and bottom-left, and T and R at the top-right and bottom-right.
        /// </summary>
        private void DrawDebug(SKCanvas canvas)
        {
            canvas.DrawLine(new SKPoint(0, _currentImageSize.Height * 0.5f), new SKPoint(_currentImageSize.Width, _currentImageSize.Height * 0.5f),
                new SKPaint { Color = SKColors.Magenta, StrokeWidth = DeviceScale });

            var paint = new SKPaint
            {
                IsAntialias = true,
                TextSize = 20 * DeviceScale,
                TextAlign = SKTextAlign.Left,
                Color = SKColors.Magenta,
                FakeBoldText = true,
            };

            canvas.DrawText("L", new SKPoint(0, 30), paint);
            canvas.DrawText("B", new SKPoint(0, _currentImageSize.Height), paint);

            paint.TextAlign = SKTextAlign.Right;
            canvas.DrawText("T", new SKPoint(_currentImageSize.Width, 30), paint);
            canvas.DrawText("R", new SKPoint(_currentImageSize.Width, _currentImageSize.Height), paint);
        }

        /// <summary>
        /// Panels pick up the flag on the next Render, which copies it to every panel, collection
        /// and stack.
        /// </summary>
        public void SetDebug(bool isDebug)
        {
            IsDebug = isDebug;
            NeedsUpdate = true;
            RequestUpdate?.Invoke(this, true);
        }

        /// <summary>
        /// Stacks are built before collections: panels moved into a stack leave _singlePanels and
        /// so take no part in the overlap search. Clearing _invalidateLayout here ends a rebuild
        /// requested through Scale or rotation.
        /// </summary>
        private void LayoutPanels(IEnumerable<ShotInfoPanel> shotInfos)
        {
            _singlePanels = ImmutableList<ShotInfoPanel>.Empty;
            _collections = ImmutableList<ShotInfoPanelCollection>.Empty;
            _stacks = ImmutableList<ShotInfoPanelStack>.Empty;

            PreparePanels(shotInfos);

            CreateStacks();
            CreateCollections();

            _invalidateLayout = false;
        }

        private ImmutableList<ShotInfoPanel> _shotInfos = ImmutableList<ShotInfoPanel>.Empty;
        private ImmutableList<ShotInfoPanel> _singlePanels = ImmutableList<ShotInfoPanel>.Empty;
        private ImmutableList<ShotInfoPanelCollection> _collections = ImmutableList<ShotInfoPanelCollection>.Empty;
        private ImmutableList<ShotInfoPanelStack> _stacks = ImmutableList<ShotInfoPanelStack>.Empty;

        /// <summary>
        /// Each panel starts single and unstacked and is clamped into the image; HasSubLabel is
        /// true only for non-empty SubLabelText.
        /// </summary>
        private void PreparePanels(IEnumerable<ShotInfoPanel> shotInfos)
        {
            var infos = shotInfos.ToList();
            foreach (var panel in infos)
            {
                AssurePositionIsWithinImageBoundaries(panel);
                panel.IsStacked = false;
                panel.HasSubLabel = !string.IsNullOrEmpty(panel.SubLabelText);
                _singlePanels = _singlePanels.Add(panel);
            }
        }

        private void CreateStacks()
        {
            var groups = _singlePanels.GroupBy(x => x.StackId).ToList();
            foreach (var group in groups)
            {
                // Blank StackIds and StackIds used by only one panel leave their panels single;
                // e.g. ids a, a, b and blank give one stack of two panels and two singles.
                if (string.IsNullOrWhiteSpace(group.Key) || group.Count() <= 1)
                    continue;

                CreateStackForPanels(group.ToList());
            }
        }

        private void CreateCollections()
        {
            // Repeats until no single overlaps another single or any collection. Each pass first
            // puts overlapping singles into new or existing collections, then adds any single that
            // touches a collection to that collection.
            while (DetectOverlappingPanels(out var intersectingSingles, out var intersectingWithCollections))
            {
                // intersectingSingles lists a panel once for each other panel it overlaps, so the
                // same panel can appear more than once.
                if (intersectingSingles.Count > 1)
                    CreateCollectionsForPanels(intersectingSingles);

                if (intersectingWithCollections.Any())
                    AddPanelsToExistingCollections(intersectingWithCollections);
            }
        }

        /// <summary>
        /// With DeviceScale 2 the margin is 24, so on a 400x300 image the point (10, 290) moves to
        /// (24, 276). The upper bound is tested against the original position and wins, so on an
        /// image narrower than twice the margin x ends at Width minus margin.
        /// </summary>
        private void AssurePositionIsWithinImageBoundaries(ShotInfoPanel panel)
        {
            var margin = 12 * DeviceScale;
            var xPos = panel.Position.X < margin ? margin : panel.Position.X;
            var yPos = panel.Position.Y < margin ? margin : panel.Position.Y;
            var maxWidth = _currentImageSize.Width - margin;
            var maxHeight = _currentImageSize.Height - margin;
            xPos = panel.Position.X > maxWidth ? maxWidth : xPos;
            yPos = panel.Position.Y > maxHeight ? maxHeight : yPos;
            panel.MoveTo(new SKPoint(xPos, yPos));
        }

        /// <summary>
        /// Self-pairs are skipped by reference, and panel overlap is tested at the current _scale.
        /// Both lists can hold a panel several times.
        /// </summary>
        private bool DetectOverlappingPanels(out List<ShotInfoPanel> intersectingSingles, out List<ShotInfoPanel> intersectingWithCollections)
        {
            intersectingSingles = (from a in _singlePanels
                                   from b in _singlePanels
                                   where a != b
                                   where a.IntersectsWith(b, _scale)
                                   select a).ToList();

            intersectingWithCollections = (from a in _collections
                                           from b in _singlePanels
                                           where a.IntersectsWith(b)
                                           select b).ToList();

            return intersectingSingles.Any() || intersectingWithCollections.Any();
        }

        /// <summary>
        /// Leaves the list unchanged when the panel was already moved out.
        /// </summary>
        private void RemoveIfNeeded(ShotInfoPanel panel)
        {
            if (_singlePanels.Contains(panel))
                _singlePanels = _singlePanels.Remove(panel);
        }

        /// <summary>
        /// A panel touching an existing collection joins it, and that collection moves to the end
        /// of _collections; otherwise a new collection is tried with the first other single the
        /// panel overlaps.
        /// </summary>
        private void CreateCollectionsForPanels(IEnumerable<ShotInfoPanel> panels)
        {
            foreach (var panel in panels)
            {
                var alreadyACollection = _collections.FirstOrDefault(x => x.IntersectsWith(panel));

                if (alreadyACollection is not null)
                {
                    _collections = _collections.Remove(alreadyACollection);
                    alreadyACollection.Add(panel);
                    _collections = _collections.Add(alreadyACollection);
                    RemoveIfNeeded(panel);
                }
                else
                {
                    CreateNewCollection(panel);
                }
            }
        }

        /// <summary>
        /// The first panel with a StackId creates the stack; later ones are appended and move that
        /// stack to the end of _stacks. Each handled panel leaves _singlePanels.
        /// </summary>
        private void CreateStackForPanels(IEnumerable<ShotInfoPanel> panels)
        {
            foreach (var panel in panels)
            {
                var alreadyStackExist = _stacks.FirstOrDefault(x => x.StackId == panel.StackId);

                if (alreadyStackExist is not null)
                {
                    _stacks = _stacks.Remove(alreadyStackExist);
                    alreadyStackExist.Add(panel);
                    _stacks = _stacks.Add(alreadyStackExist);
                    RemoveIfNeeded(panel);
                }
                else
                {
                    CreateNewStack(panel);
                }
            }
        }

        private void CreateNewCollection(ShotInfoPanel panel)
        {
            // If no other single overlaps the panel, for instance because its partner already
            // joined a collection, the panel stays single.
            var findSinglePanel = _singlePanels.FirstOrDefault(x => x != panel && x.IntersectsWith(panel, _scale));
            if (findSinglePanel is null)
                return;

            // The collection gets the stored rotation, not the ToReadableRotation value the panels
            // got.
            var collection = new ShotInfoPanelCollection(DeviceScale, _currentRotationInDegrees, _scale, _currentImageSize);
            collection.Add(new[] { panel, findSinglePanel });
            _collections = _collections.Add(collection);

            RemoveIfNeeded(panel);
            RemoveIfNeeded(findSinglePanel);
        }

        private void CreateNewStack(ShotInfoPanel panel)
        {
            var newStack = new ShotInfoPanelStack(DeviceScale, _currentRotationInDegrees, _scale, _currentImageSize, panel.StackId);
            newStack.Add(new[] { panel });
            _stacks = _stacks.Add(newStack);

            RemoveIfNeeded(panel);
        }

        private void AddPanelsToExistingCollections(IEnumerable<ShotInfoPanel> panels)
        {
            foreach (var panel in panels)
            {
                // When several collections overlap the panel, the first one in _collections wins;
                // a panel touching none stays single.
                var findCollection = _collections.FirstOrDefault(x => x.IntersectsWith(panel));
                if (findCollection is null)
                    continue;

                findCollection.Add(panel);
                RemoveIfNeeded(panel);
            }
        }
    }
}

/*
 * Drives the 3D range scene for a practice result by layering a dispersion renderer on a
 * SkiaScene3dRenderer. Callers feed strokes per group through AddStrokes. It drops guest strokes,
 * picks site or pro-ball measurements, and hands the trajectories to the renderer; ClearAll
 * empties it again. Taps on dispersion ellipses come back through OnDispersionEllipsesPressed,
 * which toggles or cycles SelectedGroup and mirrors the choice into the renderer's selection and
 * highlight. ChangeView resets zoom and alignment after each view switch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SyvaTro.Api.Measures;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.AppCore.Extensions.DispersionEllipses.EventArgs;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Skia.Renderers;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.SkiaCore.Extensions;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Skia3dRenderings;
using SyvaTro.SkiaCore.Skia3dRenderings.Trajectories;
using SyvaTro.SkiaCore.SkiaViewBasesShared;
using SkiaSharp;
using SyvaTro.AppCore.Models.Scenes;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels
{
    public class PracticeResultRenderViewModel : BaseRangeRenderViewModel
    {
        /// <summary>
        /// Guid.Empty means no group is selected.
        /// </summary>
        private Guid _selectedGroup;

        protected float DeviceScale { get; }
        public QuavitoCircleAndDispersionCircleRenderer DispersionRenderer { get; private set; }
        private BayRenderer _bayRenderer;

        public Guid SelectedGroup
        {
            get => _selectedGroup;
            set => SetProperty(ref _selectedGroup, value);
        }

        public PracticeResultRenderViewModel(float deviceScale, IQuavitoImageLoader imageLoader) : base(new SkiaScene3dRenderer(), imageLoader)
        {
            DeviceScale = deviceScale;
            // Child renderers are created after DeviceScale is set, because the dispersion
            // renderer copies the scale when it is built.
            CreateChildRenderers();
        }

        public PracticeResultRenderViewModel(float deviceScale, IQuavitoSceneReaderService sceneReaderService, IQuavitoImageLoader imageLoader) : base(sceneReaderService, new SkiaScene3dRenderer(), imageLoader)
        {
            DeviceScale = deviceScale;
            CreateChildRenderers();
        }

        /// <summary>
        /// Derived classes may override this. Without AddDispersionRenderer, AddStrokes,
        /// SetShowCarry, ClearAll and the selection calls do nothing.
        /// </summary>
        protected virtual void CreateChildRenderers()
        {
            AddDispersionRenderer();
        }

        protected void AddDispersionRenderer()
        {
            DispersionRenderer = new QuavitoCircleAndDispersionCircleRenderer
            {
                DeviceScale = DeviceScale,
                ZIndex = 1000,
                ShowDispersionCircles = true,
                DrawShadowForDispersionCircles = true,
                RequestRedrawOnTrajectoryRenderingsCollectionChanged = true,

                DebugEnabled = false
            };

            DispersionRenderer.DispersionEllipsesPressed += OnDispersionEllipsesPressed;
            AddChildRendering(DispersionRenderer);
        }

        private void AddBayRenderer()
        {
            _bayRenderer = new BayRenderer();
            AddChildRendering(_bayRenderer);
        }

        private void OnDispersionEllipsesPressed(object sender, PressedDispersionEllipsesEventArgs e)
        {
            // Materialised once, so the count, the index lookup and the cycling below all see the
            // same order.
            var helpers = e.PressedHelpers.ToArray();
            // A tap that hits no ellipse clears the selection.
            if (!helpers.Any())
            {
                SetSelectedGroup(Guid.Empty);
                return;
            }

            // A single hit toggles: tapping the selected group again deselects it.
            if (helpers.Length == 1)
            {
                var pressedGroupId = helpers.First().GroupId;
                if (SelectedGroup == pressedGroupId)
                {
                    SetSelectedGroup(Guid.Empty);
                }
                else
                {
                    SetSelectedGroup(pressedGroupId);
                }

                return;
            }

            // With several overlapping ellipses, repeated taps cycle through them. For hits [A, B,
            // C], B selected moves to C, and C selected wraps back to A. If none of the hits is
            // the selected group, the first hit is chosen.
            var selected = helpers.FirstOrDefault(h => h.GroupId == SelectedGroup);
            if (SelectedGroup == Guid.Empty || selected == null)
            {
                SetSelectedGroup(helpers.First().GroupId);
            }
            else
            {
                var selectedIndex = Array.IndexOf(helpers, selected);
                selectedIndex++;

                if (selectedIndex >= helpers.Length)
                    selectedIndex = 0;

                var selectedId = helpers[selectedIndex].GroupId;

                SetSelectedGroup(selectedId);
            }

        }

        public void SetShowCarry(bool showCarry)
        {
            DispersionRenderer?.SetShowCarry(showCarry);
        }

        public virtual void AddStrokes(Guid groupId, Color groupColor, IEnumerable<StrokeWrapper> strokes, bool isNormalized)
        {
            if (DispersionRenderer is null)
                return;

            // Only real groups get an ellipse; strokes added under Guid.Empty are drawn as
            // trajectories without one.
            var isGroup = groupId != Guid.Empty;

            // Guest strokes are never drawn.
            var playerStrokes = strokes.Where(x => !x.FromGuest);
            // Automatic redraw is paused while the batch is added, then re-enabled with a single
            // explicit update request, so each call refreshes the scene once.
            DispersionRenderer.RequestRedrawOnTrajectoryRenderingsCollectionChanged = false;

            var ballTrajectories = GetBallTrajectories(groupId, isNormalized, playerStrokes);

            DispersionRenderer.AddTrajectoriesToGroup(
                    ballTrajectories,
                    groupId,
                    groupColor.ToSKColor(),
                    showsEllipse: isGroup);

            DispersionRenderer.RequestRedrawOnTrajectoryRenderingsCollectionChanged = true;
            DispersionRenderer.RequestUpdateInvoker();
        }

        private Dictionary<Guid, BallTrajectory[]> GetBallTrajectories(Guid groupId,
                                                                bool isNormalized,
                                                                IEnumerable<StrokeWrapper> strokes)
        {
            var ballTrajectories = new Dictionary<Guid, BallTrajectory[]>();
            foreach (var item in strokes)
            {
                // Strokes with no measurement for the chosen mode are skipped instead of adding an
                // empty entry.
                var measurement = GetMeasurementForStroke(item, groupId, isNormalized);
                if (measurement is null)
                    continue;
                // Dictionary.Add throws if two strokes share an Id.
                ballTrajectories.Add(item.Id, measurement.BallTrajectory);
            }
            return ballTrajectories;
        }

        protected IMeasurement GetMeasurementForStroke(StrokeWrapper stroke, Guid groupId, bool isNormalized)
        {
            IMeasurement measurement;

            // Normalized strokes in a group use the pro-ball measurement. Ungrouped normalized
            // strokes and all non-normalized strokes use the site measurement.
            if (isNormalized)
            {
                measurement = groupId == Guid.Empty
                    ? stroke.SiteMeasurement
                    : stroke.ProBallMeasurement;
            }
            else
            {
                measurement = stroke.SiteMeasurement;
            }

            return measurement;
        }

        public void ClearAll()
        {
            DispersionRenderer?.ClearAll();
        }

        public void ChangeView(IView view, Bay bay)
        {
            ChangeView(view);
        }

        public override void ChangeView(IView view)
        {
            // Zoom and alignment are set after the base call, so every view change ends at zoom
            // Three with this alignment.
            base.ChangeView(view);
            ViewZoom = QuavitoViewZoom.Three;
            ViewAlignment = QuavitoViewAlignment.NearTopRightCornerWithExteriors;
        }

        /// <summary>
        /// Updates the bindable property and pushes the same state to the renderer. Guid.Empty
        /// clears both its selection and its highlight; any other id selects and highlights that
        /// group.
        /// </summary>
        public void SetSelectedGroup(Guid groupId)
        {
            SelectedGroup = groupId;
            if (groupId == Guid.Empty)
            {
                DispersionRenderer?.SetSelectedGroup(null);
                DispersionRenderer?.SetHighlightSelectedGroup(false);
            }
            else
            {
                DispersionRenderer?.SetSelectedGroup(groupId);
                DispersionRenderer?.SetHighlightSelectedGroup(true);
            }
        }
    }
}

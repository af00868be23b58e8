/*
 * Plots combine strokes through the shot analysis view, always as full trajectories: isNormalized
 * is passed as true only to the measurement lookup, while AddBallPositions picks the trajectory
 * regardless. Redraws are held back during the add and a single update is requested afterwards.
 * Unlike the base AddStrokes, guest strokes are not filtered out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.ViewModels.Activities.RendererViewModels
{
    public class TestCenterCombineRendererViewModel : ShotAnalysisRendererViewModel
    {
        public TestCenterCombineRendererViewModel(float deviceScale, IQuavitoSceneReaderService sceneReaderService, IQuavitoImageLoader imageLoader)
            : base(deviceScale, sceneReaderService, imageLoader) { }

        public void AddStrokes(Guid groupId, Color groupColor, IEnumerable<TestCenterCombineStrokeWrapper> strokeWrappers)
        {
            var showDispersionCircle = groupId != Guid.Empty;
            var skColor = groupColor.ToSKColor();
            DispersionRenderer.RequestRedrawOnTrajectoryRenderingsCollectionChanged = false;
            AddBallPositions(groupId, true, showDispersionCircle, strokeWrappers.ToList(), skColor);
            DispersionRenderer.RequestRedrawOnTrajectoryRenderingsCollectionChanged = true;
            DispersionRenderer.RequestUpdateInvoker();
        }
    }
}

using System.Collections.Generic;
using System.Collections.ObjectModel;
using SyvaTro.AppCore.Extensions.DispersionEllipses;
using SyvaTro.DrivingRangeApp.Models.Courses;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;

namespace SyvaTro.DrivingRangeApp.Skia.Interfaces
{
    /// <summary>
    /// The purpose of this interface is to uniformly try and describe a course renderer no matter what view it is shown in.
    /// So on tablet, phone and holes view.
    /// </summary>
    public interface ICourseRendering : ISkiaRendering
    {
        /// <summary>
        /// Overlay views drawn on top of the course view, as opposed to the Skia overlays below.
        /// </summary>
        ObservableCollection<OverlayViewModel> OverlayViews { get; set; }

        /// <summary>
        /// Removes every overlay view of the given type, not just the first one found.
        /// </summary>
        void RemoveAllOverlayViewsWithType(OverlayViewType type);

        void RemoveOverlayView(OverlayViewModel target);

        IEnumerable<OverlayViewModel> GetOverlayViewsByType(OverlayViewType type);

        /// <summary>
        /// Overlays drawn in the Skia scene itself; they have their own add and remove methods.
        /// </summary>
        ObservableCollection<SkiaOverlay> SkiaOverlays { get; set; }

        void AddSkiaOverlay(SkiaOverlay skiaOverlay);

        void RemoveAllSkiaOverlaysWithType(SkiaOverlayType type);

        void RemoveSkiaOverlay(SkiaOverlay target);

        /// <summary>
        /// Use this method for updating the dispersion ellipse without doing a whole set up
        /// </summary>
        /// <param name="ellipses">Dispersion ellipses</param>
        void UpdateDispersionEllipse(IList<QuavitoDispersionEllipse> ellipses);

        /// <summary>
        /// A light way way for easily updating camera and bay in any renderer, both cross scene and 3D scene
        /// </summary>
        void UpdateCameraAndBay(CourseRenderingSetup setup, System.Numerics.Vector3 bayLocation);

        /// <summary>
        /// The setup last applied, for example through UpdateCameraAndBay.
        /// </summary>
        CourseRenderingSetup CurrentSetup { get; }
    }
}

/*
 * Keeps the state a Skia render view binds to: a renderer, the scene and view to show, and the
 * zoom, scroll, boundary and layout settings. Each property setter goes through SetProperty, which
 * raises a change notification when the value changes. The renderer is set at construction and can
 * be replaced only by derived classes, and AddChildRendering forwards to whichever renderer is
 * current.
 */
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Skia3dRenderings;
using SyvaTro.SkiaCore.SkiaViewBasesShared;

namespace SyvaTro.AppCore.ViewModels
{
    /// <summary>
    /// Holds the renderer, the scene view and the layout settings that a Skia render view binds
    /// to.
    /// </summary>
    public class QuavitoBaseSkiaRenderViewModel : MvxNotifyPropertyChanged
    {
        private SkiaSceneBaseRenderer _renderer;
        private IScene _scene;
        private IView _view;
        private bool _enableZooming;
        private bool _enableScrolling;
        private bool _disableValidateBoundaries;
        /// <summary>
        /// Enum fields start at 0, which no named member uses, so zoom, alignment and rotation
        /// begin unset until assigned.
        /// </summary>
        private QuavitoViewZoom _viewZoom;
        private QuavitoViewAlignment _viewAlignment;
        private QuavitoViewRotation _viewRotation;

        public QuavitoBaseSkiaRenderViewModel(SkiaSceneBaseRenderer renderer)
        {
            // Assigned to the field directly, so construction raises no change notification.
            _renderer = renderer;
        }

        public SkiaSceneBaseRenderer Renderer
        {
            get => _renderer;
            // Only derived classes can swap the renderer, and the swap notifies bound views.
            protected set => SetProperty(ref _renderer, value);
        }

        public IScene Scene
        {
            get => _scene;
            set => SetProperty(ref _scene, value);
        }

        public IView View
        {
            get => _view;
            set => SetProperty(ref _view, value);
        }

        public bool EnableZooming
        {
            get => _enableZooming;
            set => SetProperty(ref _enableZooming, value);
        }

        public bool EnableScrolling
        {
            get => _enableScrolling;
            set => SetProperty(ref _enableScrolling, value);
        }

        public bool DisableValidateBoundaries
        {
            get => _disableValidateBoundaries;
            set => SetProperty(ref _disableValidateBoundaries, value);
        }

        public QuavitoViewZoom ViewZoom
        {
            get => _viewZoom;
            set => SetProperty(ref _viewZoom, value);
        }

        public QuavitoViewAlignment ViewAlignment
        {
            get => _viewAlignment;
            set => SetProperty(ref _viewAlignment, value);
        }

        public QuavitoViewRotation ViewRotation
        {
            get => _viewRotation;
            set => SetProperty(ref _viewRotation, value);
        }

        public void AddChildRendering(IChildRendering rendering)
        {
            // Reads the property, so a renderer swapped in later receives the child; a null
            // renderer throws here.
            Renderer.AddChildRendering(rendering);
        }
    }
}

/*
 * Holds the bindable state of a 2D scene render: the current background image, given either as a
 * path or as a stream factory, switches for parallax, downsampling and background visibility, and
 * the rules for picking a scene's default view. The renderer is supplied or created in the
 * constructor, and BackgroundHidden is pushed straight to the renderer's background image. The
 * default-view settings and SetSideViewCameraLock are read by the 3D subclass when it loads a
 * scene and places the camera.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.SkiaCore.Skia3dRenderings;

namespace SyvaTro.AppCore.ViewModels
{
    public class QuavitoSkia2dRenderViewModel : QuavitoBaseSkiaRenderViewModel
    {
        private bool _backgroundHidden;
        private string _currentImagePath;
        /// <summary>
        /// Called each time the image is needed; the token lets a cancelled caller get an empty
        /// stream instead of a read, as the 3D subclass's factory does.
        /// </summary>
        private Func<CancellationToken, Task<Stream>> _currentImageStream;
        private bool _enableParallax;
        private bool _disableDownSamplingOnScaling;

        /// <summary>
        /// When true, the 3D subclass sets the camera's height to zero when it selects a view.
        /// </summary>
        public bool SetSideViewCameraLock { get; set; } = false;

        public string CurrentImagePath
        {
            get => _currentImagePath;
            // SetProperty raises a change notification only when the value actually differs.
            set => SetProperty(ref _currentImagePath, value);
        }

        public Func<CancellationToken, Task<Stream>> CurrentImageStream
        {
            get => _currentImageStream;
            set => SetProperty(ref _currentImageStream, value);
        }

        /// <summary>
        /// Use this to manually pick and select the default view when the scene gets loaded. This overrides DefaultViewId
        /// </summary>
        public Func<IView, bool> DefaultViewSelector { get; set; }

        /// <summary>
        /// This will override DefaultViewKind and set the default view to the view with specified Id
        /// </summary>
        public string DefaultViewId { get; set; }

        /// <summary>
        /// Last named fallback when choosing the default view; a blank value goes straight to the
        /// scene's first view.
        /// </summary>
        public string DefaultViewKind { get; set; } = "splash";

        public bool EnableParallax
        {
            get => _enableParallax;
            // Unlike the image properties, these setters raise a notification on every assignment,
            // whether the value changed or not.
            set
            {
                _enableParallax = value;
                RaisePropertyChanged(() => EnableParallax);
            }
        }

        public bool DisableDownSamplingOnScaling
        {
            get => _disableDownSamplingOnScaling;
            set
            {
                _disableDownSamplingOnScaling = value;
                RaisePropertyChanged(() => DisableDownSamplingOnScaling);
            }
        }

        public virtual bool BackgroundHidden
        {
            get => _backgroundHidden;
            set
            {
                _backgroundHidden = value;
                RaisePropertyChanged(() => BackgroundHidden);

                // Only the first ImageRendering among the child renderings is toggled; with no
                // renderer or no such child, only the flag and the notification change.
                var imageRendering = Renderer?.ChildRenderings?.FirstOrDefault(x => x is ImageRendering) as ImageRendering;
                if (imageRendering != null)
                {
                    imageRendering.Hidden = _backgroundHidden;
                }
            }
        }

        public ObservableCollection<QuavitoThumbnailCellViewModel> AvailableViews { get; } = new ObservableCollection<QuavitoThumbnailCellViewModel>();

        /// <summary>
        /// With no renderer given, a plain SkiaSceneBaseRenderer is created, so the base always
        /// receives one.
        /// </summary>
        public QuavitoSkia2dRenderViewModel(SkiaSceneBaseRenderer skiaRenderer = null)
            : base(skiaRenderer ?? new SkiaSceneBaseRenderer())
        {

        }
    }
}

/*
 * Drives a 3D scene render. It loads a scene through the scene reader service, picks a default
 * view, loads that view's background image into one ImageRendering child, and builds a perspective
 * camera for the renderer from the view's camera data. LoadScene(string) fetches the scene and
 * hands it to LoadScene(IScene), which chooses the view and calls SelectView, and SelectView ends
 * with UpdateRegionOfInterest. The animation, touch and background flags are copied onto the
 * renderer or the image rendering when those exist.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SkiaSharp;
using SyvaTro.AppCore.Models.DataResolvers;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.Graphics3D;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Skia3dRenderings;

namespace SyvaTro.AppCore.ViewModels
{
    public class QuavitoSkia3dRenderViewModel : QuavitoSkia2dRenderViewModel
    {
        /// <summary>
        /// Created on the first SelectView with a loaded scene and reused afterwards; later views
        /// only load a new image into it.
        /// </summary>
        private ImageRendering _imageRendering;
        private bool _animateCameraOnViewChange;
        private bool _useRelativeTouchPositions;
        private bool _animateBackgroundOnViewChange;

        public event EventHandler<IScene> SceneChanged;

        public IQuavitoSceneReaderService SceneReaderService { get; set; }

        public bool AnimateCameraOnViewChange
        {
            get => _animateCameraOnViewChange;
            set
            {
                _animateCameraOnViewChange = value;
                if (Renderer != null)
                {
                    Renderer.AnimateCamera = _animateCameraOnViewChange;
                }

                RaisePropertyChanged(() => AnimateCameraOnViewChange);
            }
        }

        /// <summary>
        /// Narrows the base renderer; it reads null if the base holds a renderer of another type.
        /// </summary>
        public new SkiaScene3dRenderer Renderer
        {
            get => base.Renderer as SkiaScene3dRenderer;
            protected set => base.Renderer = value;
        }

        public bool UseRelativeTouchPositions
        {
            get => _useRelativeTouchPositions;
            set
            {
                if (Renderer != null)
                {
                    Renderer.UseRelativeTouchPositions = _useRelativeTouchPositions = value;
                }

                RaisePropertyChanged(() => UseRelativeTouchPositions);
            }
        }

        public bool AnimateBackgroundOnViewChange
        {
            get => _animateBackgroundOnViewChange;
            set
            {
                _animateBackgroundOnViewChange = value;
                if (_imageRendering != null)
                {
                    _imageRendering.Animate = _animateBackgroundOnViewChange;
                }

                RaisePropertyChanged(() => AnimateBackgroundOnViewChange);
            }
        }
        public override bool BackgroundHidden
        {
            get => base.BackgroundHidden;
            set
            {
                base.BackgroundHidden = value;
                if (_imageRendering != null)
                {
                    // Also applies the flag to the kept background rendering, which the base
                    // setter reaches only through the renderer's children.
                    _imageRendering.Hidden = BackgroundHidden;
                }
            }
        }

        public QuavitoSkia3dRenderViewModel(IQuavitoSceneReaderService sceneReaderService, SkiaScene3dRenderer skiaScene3dRenderer = null)
            : base(skiaScene3dRenderer)
        {
            SceneReaderService = sceneReaderService;
            // With no renderer passed, the base constructor creates a plain SkiaSceneBaseRenderer,
            // which the narrowed Renderer would read as null; this replaces it with a 3D renderer.
            Renderer = skiaScene3dRenderer ?? new SkiaScene3dRenderer();
        }

        public async Task SelectView(IView view)
        {
            // Checked before the view, so a missing service throws even when there is nothing to
            // select.
            if (SceneReaderService == null)
            {
                throw new InvalidOperationException(@"SceneReaderService is null");
            }

            if (view == null)
                return;

            View = view;
            if (Scene != null)
            {
                if (CurrentImagePath != null)
                    CurrentImagePath = null;
                // A cancelled token yields Stream.Null without calling the service; otherwise the
                // service reads the image of this view of the current scene.
                CurrentImageStream = token => token.IsCancellationRequested ? Task.FromResult(Stream.Null) : SceneReaderService.GetSceneView(Scene, view);
                if (_imageRendering == null)
                {
                    // The stream is disposed when this block ends, after LoadImageFromStream has
                    // read it.
                    using var stream = await CurrentImageStream(CancellationToken.None);
                    _imageRendering = new ImageRendering()
                    {
                        Animate = AnimateBackgroundOnViewChange,
                        Hidden = BackgroundHidden
                    };
                    _imageRendering.LoadImageFromStream(stream);
                    // Added as a child only once, so later views reuse the same rendering.
                    AddChildRendering(_imageRendering);
                }
                else
                {
                    using var stream = await CurrentImageStream(CancellationToken.None);
                    _imageRendering.LoadImageFromStream(stream);
                }
            }

            // Converts the view's vertical field of view to a horizontal one, using the image
            // width and height as the aspect.
            var fov = (float)SkiaHelper.VerticalToHorizontalFieldOfView(View.Camera.FieldOfView, view.Image.Width, view.Image.Height);
            var cameraPosition = View!.Camera.Position;
            // With the side-view lock a position of (3, 2, 5) becomes (3, 0, 5), and the look
            // direction below is taken from this adjusted position.
            cameraPosition.Y = SetSideViewCameraLock ? 0 : cameraPosition.Y;
            var perspectiveCamera = new PerspectiveCamera(cameraPosition, View.Camera.LookAt - cameraPosition, View!.Camera.UpDirection ?? System.Numerics.Vector3.UnitY, fov);
            // Without a 3D renderer the camera is built but not applied.
            if (Renderer == null)
                return;

            Renderer.AnimateCamera = AnimateCameraOnViewChange;
            Renderer.Camera = perspectiveCamera;
            // Canvas size follows the view's image dimensions, which UpdateRegionOfInterest then
            // uses.
            Renderer.CanvasSize = new SKSize(View!.Image.Width, View!.Image.Height);
            UpdateRegionOfInterest(perspectiveCamera);
        }

        public void UpdateRegionOfInterest(PerspectiveCamera perspectiveCamera = null)
        {
            if (Renderer == null)
                return;

            // An exception while reading the renderer's camera is swallowed and treated as no
            // camera, which leaves the region of interest unchanged.
            PerspectiveCamera camera = null;
            try
            {
                camera = perspectiveCamera ?? Renderer.Camera;
            }
            catch
            {

            }

            if (camera == null)
            {
                return;
            }

            // A projection renderer over the camera and the canvas size, truncated to whole
            // pixels, is handed to the region-of-interest callback.
            var renderer = new Graphics3D.Renderer(camera, (int)Renderer.CanvasSize.Width, (int)Renderer.CanvasSize.Height);

            if (Renderer.SetRegionOfInterest != null)
            {
                Renderer.RegionOfInterest = Renderer.SetRegionOfInterest(renderer);
            }
            else
            {
                // With no callback, any earlier region is cleared.
                Renderer.RegionOfInterest = null;
            }
        }

        public async Task<(IScene scene, IView view)> LoadScene(string scenePath)
        {
            if (SceneReaderService == null)
            {
                throw new InvalidOperationException(@"SceneReaderService is null");
            }

            var scene = await SceneReaderService.GetScene(scenePath);
            var view = await LoadScene(scene);
            return (scene, view);
        }

        public Task<(IScene scene, IView view)> LoadScene(string scenePath, IQuavitoSceneReaderService sceneReaderService)
        {
            // Replaces the stored service before loading, so later SelectView calls use it too.
            SceneReaderService = sceneReaderService;
            return LoadScene(scenePath);
        }

        public async Task<IView> LoadScene(IScene scene)
        {
            if (scene == null)
                return null;

            Scene = scene;
            IView view = null;

            // Fallback order: the selector, then DefaultViewId, then DefaultViewKind, then the
            // scene's first view. A scene without views leaves view null, SelectView then returns
            // without changes, and SceneChanged still fires.
            if (DefaultViewSelector != null)
            {
                view = Scene.Views.FirstOrDefault(v =>DefaultViewSelector(v));
            }

            if (view == null && !string.IsNullOrWhiteSpace(DefaultViewId))
            {
                view = Scene.Views.FirstOrDefault(v => v.Id == DefaultViewId);
            }

            if (view == null && !string.IsNullOrWhiteSpace(DefaultViewKind))
            {
                view = Scene.Views.FirstOrDefault(v => v.Kind == DefaultViewKind);
            }

            if (view == null)
            {
                view = Scene.Views.FirstOrDefault();
            }

            await SelectView(view);
            // Raised only after the view is selected and its image loaded.
            SceneChanged?.Invoke(this, Scene);
            return view;
        }
    }
}

/*
 * Renders a golf range scene by drawing a background photo through an OnlineImageRendering child
 * and placing a perspective camera that matches the photo. ChangeView is where a view is applied:
 * it loads the view's image, builds the camera from the view's camera data and sizes the canvas to
 * the image. This lets 3D content drawn by the renderer line up with the photo.
 */
using System.Numerics;
using SyvaTro.AppCore.Golf.Renderings;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.Graphics3D.Projection;
using SyvaTro.SkiaCore.Helper;
using SyvaTro.SkiaCore.Interfaces;
using SyvaTro.SkiaCore.Skia3dRenderings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseRangeRenderViewModel : QuavitoSkia3dRenderViewModel
    {
        protected OnlineImageRendering BackgroundImageRendering { get; set; }

        /// <summary>
        /// This variant has no scene reader, so the base receives null for it.
        /// </summary>
        protected BaseRangeRenderViewModel(SkiaScene3dRenderer renderer, IQuavitoImageLoader imageLoader)
            : base(null, renderer)
        {
            AddImageRenderer(imageLoader);
        }

        protected BaseRangeRenderViewModel(IQuavitoSceneReaderService sceneReaderService, SkiaScene3dRenderer renderer, IQuavitoImageLoader imageLoader)
            : base(sceneReaderService, renderer)
        {
            BackgroundImageRendering = new OnlineImageRendering(imageLoader);
            AddChildRendering(BackgroundImageRendering);
        }

        /// <summary>
        /// Positive X is used as the camera's up vector for every view.
        /// </summary>
        public Vector3 UpDirection { get { return Vector3.UnitX; } }

        public virtual void ChangeView(IView view)
        {
            var imagePath = view.Image.Uri;
            // Any path starting with "http", including https, is fetched from the web. The check
            // is case-sensitive, and every other path is read as a local file.
            if (imagePath.StartsWith("http"))
            {
                BackgroundImageRendering.LoadImageFromUrl(imagePath);
            }
            else
            {
                BackgroundImageRendering.LoadImageFromFilePath(imagePath);
            }

            var verticalFieldOfView = view.Camera.FieldOfView;
            // The view stores a vertical field of view but the camera takes a horizontal one, so
            // it is converted using the image width and height.
            var horizontalFieldOfView = (float)SkiaHelper.VerticalToHorizontalFieldOfView(verticalFieldOfView, view.Image.Width, view.Image.Height);
            var up = UpDirection;
            var lookAt = view.Camera.LookAt;
            var position = view.Camera.Position;
            // Direction runs from the camera to its target; for example, position (0,0,2) and
            // look-at (10,0,0) give (10,0,-2).
            var direction = lookAt - position;
            var camera = new PerspectiveCamera(position, direction, up, horizontalFieldOfView);
            // Roll is applied to the built camera before it is handed to the renderer.
            CameraOperations.Roll(camera, view.Camera.Roll);
            Renderer.Camera = camera;
            // The canvas matches the image's pixel size, so projected points map onto the
            // background image.
            Renderer.CanvasSize = new SkiaSharp.SKSize(view.Image.Width, view.Image.Height);
            EnableScrolling = true;
            EnableZooming = true;
            View = view;
        }

        private void AddImageRenderer(IQuavitoImageLoader imageLoader)
        {
            BackgroundImageRendering = new OnlineImageRendering(imageLoader);
            AddChildRendering(BackgroundImageRendering);
        }
    }
}

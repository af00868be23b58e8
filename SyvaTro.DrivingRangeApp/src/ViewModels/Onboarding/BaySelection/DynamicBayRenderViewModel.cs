/*
 * Draws the dynamic bay view of the course in 3D and adds overlays for bay and area selection. The
 * constructor reads the course service from the site service, rotates the view on phones, and adds
 * a child rendering for each selection capability flag that is set. ChangeView always loads the
 * dynamic bays hit-area view, which GetView converts into a render View. The remaining public
 * methods forward strokes, measurements and tap handlers to whichever child renderings exist, and
 * do nothing when a capability is absent.
 */
using System;
using System.Collections.Generic;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Models;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderers;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.SkiaCore.Skia3dRenderings;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    public class DynamicBayRenderViewModel : BaseRangeRenderViewModel
    {
        private readonly IPlatformHelperService _platformHelperService;
        private readonly Capabilities _capabilities;
        private BayLocationRendering? _bayLocationRendering;
        private AreaLocationRendering? _areaLocationRendering;
        /// <summary>
        /// Optional areas passed to the area rendering; null when the factory caller omits them.
        /// </summary>
        private readonly IList<LaunchArea>? _launchAreas;

        protected ICourseService CourseService { get; }

        public DynamicBayRenderViewModel(ISiteService siteService,
            IPlatformHelperService platformHelperService,
            Capabilities capabilities,
            IQuavitoImageLoader imageLoader,
            IList<LaunchArea>? launchAreas = null) 
            : base(new SkiaScene3dRenderer(), imageLoader)
        {
            CourseService = siteService.CourseService;
            _platformHelperService = platformHelperService;
            _capabilities = capabilities;
            _launchAreas = launchAreas;
            if (!platformHelperService.IsTablet)
            {
                // Phones render the scene rotated by 270 degrees; tablets keep the default
                // rotation.
                ViewRotation = SkiaCore.SkiaViewBasesShared.QuavitoViewRotation.Angle270;
            }
            CreateChildRenderers();
        }

        private void CreateChildRenderers()
        {
            // Both flags can be set, in which case both renderings are added in this order.
            if (_capabilities.HasFlag(Capabilities.LocationSelection))
            {
                _bayLocationRendering = new BayLocationRendering(_platformHelperService);
                AddChildRendering(_bayLocationRendering);
            }

            if (_capabilities.HasFlag(Capabilities.AreaSelection))
            {
                _areaLocationRendering = new AreaLocationRendering(CourseService, _launchAreas);
                AddChildRendering(_areaLocationRendering);
            }
        }

        private static View GetView(ICourseService courseService, Models.Courses.ViewType viewType)
        {
            var view = courseService.GetView(viewType);
            // The image path is the course's native image folder joined with the view's file name,
            // which gives the renderer an absolute URI.
            var absoluteImagePath = System.IO.Path.Combine(courseService.NativeImagePath, view.Image.FileName);

            // UpDirection is always UnitX, whatever the source camera holds. The aspect ratio uses
            // float division, so 1920 by 1080 gives about 1.78, and a zero height gives infinity
            // instead of throwing.
            var result = new View
            {
                Camera = new Camera
                {
                    FieldOfView = view.Camera.FieldOfView,
                    LookAt = view.Camera.LookAt,
                    Position = view.Camera.Position,
                    Roll = view.Camera.Roll,
                    UpDirection = System.Numerics.Vector3.UnitX
                },
                Name = view.Name,
                Image = new Image
                {
                    Height = view.Image.Height,
                    Width = view.Image.Width,
                    Uri = absoluteImagePath,
                    AspectRatio = (float)view.Image.Width / view.Image.Height,
                },
                Kind = view.Type,
                Tags = new Dictionary<string, string>
                {
                    { "Angle", view.Tags.Angle },
                    { "BayId", view.Tags.BayId },
                    { "BayName", view.Tags.BayName },
                    { "ResolutionId", view.Tags.ResolutionId },
                    { "TargetId", view.Tags.TargetId },
                    { "TargetName", view.Tags.TargetName },
                }
            };

            // Only hit-area views carry vertices; other views leave Vertices unset.
            if (view is Models.Courses.HitArea hitArea)
            {
                result.Vertices = hitArea.Vertices;
            }

            return result;
        }

        public override void ChangeView(IView view = null)
        {
            // The passed view is ignored: the dynamic bays hit-area view is always loaded, and
            // zoom is then set to level Two.
            base.ChangeView(GetView(CourseService, Models.Courses.ViewType.DynamicBaysHitArea));
            ViewZoom = SkiaCore.SkiaViewBasesShared.QuavitoViewZoom.Two;
        }

        public void AddMeasurement(DynamicBayLaunchMeasurement launchMeasurement)
        {
            _bayLocationRendering?.AddMeasurement(launchMeasurement);
        }

        public bool HasStrokes()
        {
            // Reports false when no bay rendering exists, that is, without the location selection
            // capability.
            return _bayLocationRendering?.HasStrokes ?? false;
        }

        public void RemoveAllStrokes()
        {
            _bayLocationRendering?.RemoveAllStokes();
        }

        public void SetOnTargetTap(Action<object> onTargetTap)
        {
            _bayLocationRendering?.SetOnTargetTap(onTargetTap);
            // The same handler goes to both renderings, so it must accept whatever object either
            // rendering passes on a tap.
            _areaLocationRendering?.SetOnTargetTap(onTargetTap);
        }

        /// <summary>
        /// Factory signature that takes only the capabilities and the optional launch areas; the
        /// other constructor arguments are supplied by whatever resolves the delegate.
        /// </summary>
        public delegate DynamicBayRenderViewModel Factory(Capabilities capabilities, IList<LaunchArea>? launchAreas = null);
    }
}

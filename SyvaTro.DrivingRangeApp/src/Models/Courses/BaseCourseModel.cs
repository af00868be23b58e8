/*
 * Holds the state for one course view. It asks the course service for a view, either for a bay or
 * by view id, and turns the view's image file name into a background image path. It then hands a
 * rendering setup and the bay's site location to the rendering. Choosing a target, directly or by
 * tapping an overlay whose id matches one, redraws one line from the bay to that target when
 * ShowTargetLine is on. The bay used for that line is stored only by InitializeView, so targets
 * chosen before it draw no line. Disposing tells the rendering it will hide and then disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using MvvmCross.Base;
using MvvmCross.ViewModels;
using SyvaTro.Api.Measures.Golf.Range;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Overlays;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;
using SyvaTro.DrivingRangeApp.Skia.Overlays.SkiaOverlays;
using SyvaTro.DrivingRangeApp.Extensions;

namespace SyvaTro.DrivingRangeApp.Models.Courses
{
    public class BaseCourseModel: MvxNotifyPropertyChanged, ICourseModel, IDisposable
    {
        private readonly ICourseService _courseService;
        private float _imageScaleFactor = 1f;
        protected Bay _bay;
        private string _backgroundImage;
        protected Target _selectedTarget;
        private bool _isDisposed = false;

        /// <summary>
        /// Starts as null, so taps change nothing until a subclass assigns targets; the
        /// null-conditional lookup in OnTargetTap then yields null, which the SelectedTarget setter
        /// ignores.
        /// </summary>
        protected IEnumerable<Target> Targets { get; set; } = null;

        /// <summary>
        /// Subclasses override this to pick which view the course service returns; InitializeView
        /// and the rendering setup both use it.
        /// </summary>
        public virtual ViewType ViewType => ViewType.DownTheLine;
        public ICourseRendering Rendering { get; }

        public event EventHandler<string> OverlayTargetTappedEvent; 
        
        public bool ShowTargetLine { get; set; }
        public bool IsTargetLineStretched { get; set; }
        public bool IsTargetLineDotted { get; set; }

        public float ImageScaleFactor
        {
            get => _imageScaleFactor;
            set
            {
                _imageScaleFactor = value;
                // The change notification is raised on the main thread, so this setter can be
                // called from any thread without binding updates leaving the UI thread.
                InvokeOnMainThread(() => RaisePropertyChanged(() => ImageScaleFactor));
            }
        }

        public virtual string BackgroundImageUrl
        {
            get => _backgroundImage;
            set
            {
                _backgroundImage = value;
                InvokeOnMainThread(() => RaisePropertyChanged(() => BackgroundImageUrl));
            }
        }

        public Target SelectedTarget
        {
            get => _selectedTarget;
            set
            {
                // Null is ignored, so the previous target and its line stay in place; a tap on an
                // overlay with no matching target ends here.
                if (value == null)
                {
                    return;
                }
                _selectedTarget = value;
                // The line is redrawn on every assignment, including when the same target is set
                // again.
                UpdateTargetLine(value);
            }
        }

        public BaseCourseModel(ICourseRendering rendering, ICourseService courseService)
        {
            _courseService = courseService;
            Rendering = rendering;
        }

        public virtual void OnTargetTap(object tappedOverlay)
        {
           
            // Taps on anything other than an OverlayViewModel are ignored and raise no event.
            if (tappedOverlay is OverlayViewModel target)
            {
                SelectedTarget = Targets?.FirstOrDefault(t => t.Id.Equals(target.Id));
                // Raised with the tapped overlay as sender and an empty string, even when no
                // target matched its id.
                OverlayTargetTappedEvent?.Invoke(target,"");
            }
        }

        public virtual  void InitializeView(Bay bay = null,string viewId =null)
        {
            // The bay is stored before the view lookup, so later target lines start from it even
            // if the lookup fails below.
            _bay = bay;
            View view;

            // Stays at zero when the bay has no site location or when the view is looked up by id.
            Vector3 bayLocation = new Vector3();

            try
            {
                // A bay takes precedence over viewId; viewId is used only when no bay is given.
                if (bay != null)
                {
                    view = _courseService.GetView(ViewType, bay);

                    if (bay.SiteLocation != null)
                    {
                        bayLocation = bay.SiteLocation.ToVector3();
                    }
                }
                else
                {
                    view = _courseService.GetView(ViewType, viewId);
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Only this exception type is caught; initialization then stops and the background
                // and camera keep their earlier values. Other exceptions propagate to the caller.
                return;
            }

            // A view without an image file name changes nothing, neither the background nor the
            // camera.
            if (view?.Image?.FileName == null)
            {
                return;
            }

            var path = _courseService.NativeImagePath;
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            // For example, a path of /data/img and a file name of range.png give
            // /data/img/range.png, joined with the platform's separator.
            BackgroundImageUrl = System.IO.Path.Combine(path, view.Image.FileName);
            
            var setup = new CourseRenderingSetup(view, _courseService.CourseMetaData, ViewType);
            // The camera is updated only after the background has been set, so an early return
            // above leaves both unchanged.
            UpdateCamera(setup, bayLocation);

        }



        private void UpdateCamera(CourseRenderingSetup setup, Vector3 bayLocation)
        {

            // Update camera:
            Rendering?.UpdateCameraAndBay(setup, bayLocation);
        }

        #region TargetLine
       
        public void UpdateTargetLine(Target selectedTarget)
        {
            // With the line turned off, any line already drawn is left in place, because the
            // removal below is skipped.
            if (!ShowTargetLine)
            {
                return;
            }

            if (Rendering == null)
            {
                return;
            }

            // All line overlays are cleared first, so this method leaves at most one target line.
            // Missing locations below therefore end with no line at all.
            Rendering.RemoveAllSkiaOverlaysWithType(SkiaOverlayType.Line);

            if (_bay?.SiteLocation == null || selectedTarget?.SiteLocation == null)
            {
                return;
            }

            // The line's two end points, bay first and target second, both in site coordinates.
            var siteCoordinates = new List<Vector3>
            {
                _bay.SiteLocation.ToVector3(),
                selectedTarget.SiteLocation.ToVector3()
            };
            var line = OverlayCreator.CreateSkiaTargetLineRendering(siteCoordinates, IsTargetLineStretched,IsTargetLineDotted, false);
            Rendering.AddSkiaOverlay(line);
        }
        #endregion


        /// <summary>
        /// For subclasses; unlike a tap, this passes the model itself as the sender.
        /// </summary>
        protected void RaiseOverlayTargetTappedEvent(string args)
        {
            OverlayTargetTappedEvent?.Invoke(this, args);
        }

        #region IDisposable Support
       

        ~BaseCourseModel()
        {
            // Passes false so that the finalizer does not touch the rendering.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated calls do nothing after the first one.
            if (_isDisposed) return;

            if (disposing)
            {
                if (Rendering != null)
                {
                    // The rendering is told it will hide before it is disposed.
                    Rendering.OnWillHide();
                    Rendering.TryToDispose();
                }
            }

            _isDisposed = true;
        }
        #endregion
    }
}

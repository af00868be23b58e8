/*
 * Holds the state of one overlay marker as a MvvmCross view model: identity, visibility and
 * selection flags, 3D position and anchor, distance, lock settings, screen frames and tap and
 * change callbacks. Only Color notifies bindings when it changes. Every other property is a plain
 * auto-property that changes silently.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using MvvmCross.ViewModels;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews
{
    public class OverlayView : MvxViewModel
    {
        public bool IsDebugOnly { get; set; }

        public bool IsHidden { get; set; }
        public string Id { get; set; }
        public bool IsSelected { get; set; }
        public bool IsAlwaysInViewBounds { get; set; }
        public OverlayViewType OverlayType { get; set; }

        public virtual string Title { get; set; }
        public string Subtitle { get; set; }

        public float[] PositionXYZ { get; set; }

        public float[] AnchorXYZ { get; set; }

        public float Distance { get; set; }

        
        public OverlayAnchor OverlayAnchor { get; set; }
        public LockedAxis LockedAxis { get; set; }
        public float LockedPositionConstant { get; set; }

        public OverlayViewFrame OriginalFrame { get; set; }
        public OverlayViewFrame Relative2DFrame { get; set; }
        /// <summary>
        /// The change hooks are delegate-typed properties, not events. Any holder of the object can
        /// invoke or overwrite them, and assigning one replaces whatever handler was set before.
        /// </summary>
        public EventHandler<OverlayViewFrame> PostionChanged { get; set; }

        public EventHandler<bool> HiddenChanged { get; set; }
        public EventHandler<bool> SelectedChanged { get; set; }
        public EventHandler<bool> HighlightChanged { get; set; }

        public Action<object> OnTapAction { get; set; }

        Color _color;
        public Color Color
        {
            get => _color;
            set
            {
                _color = value;

                // The field is already updated when the setter returns. Only the PropertyChanged
                // notification is posted through InvokeOnMainThread, so bound UI hears about the
                // change on the main thread.
                InvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => Color);
                });
            }
        }  
    }
}

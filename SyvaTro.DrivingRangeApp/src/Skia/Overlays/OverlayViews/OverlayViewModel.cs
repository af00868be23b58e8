/*
 * Bindable model of one overlay, holding its identity, flags, 3D position, screen frames and
 * colour. Title and Color raise PropertyChanged, and the other properties do not. Position,
 * visibility, selection and highlight changes are real events. They fire only through the Raise
 * methods, which dispatch the invocation to the main thread so subscribers run there.
 */
using MvvmCross.Binding.Binders;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using SyvaTro.Api.Measures;
using SyvaTro.AppCore.Extensions;
using SyvaTro.SkiaCore.Extensions;

namespace SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews
{
    public class OverlayViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Each instance gets a fresh GUID string unless the caller assigns another Id.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public bool CanDeselect { get; set; } = true;

        public bool IsDebugOnly { get; set; }

        public bool IsHidden { get; set; }
        public bool IsSelected { get; set; }
        public bool IsAlwaysInViewBounds { get; set; }
        public OverlayViewType OverlayType { get; set; }

        string _title;
        public virtual string Title
        {
            get => _title;

            // SetProperty stores the value and raises PropertyChanged only when the value actually
            // changes.
            set => SetProperty(ref _title, value);
        }

        public string Subtitle { get; set; }

        public float[] PositionXYZ { get; set; }

        public float[] AnchorXYZ { get; set; }

        public float Distance { get; set; }
        public string FormattedDistance { get; set; }

        public OverlayAnchor OverlayAnchor { get; set; }
        public LockedAxis LockedAxis { get; set; }
        public float LockedPositionConstant { get; set; }

        public OverlayViewFrame OriginalFrame { get; set; }
        public OverlayViewFrame Relative2DFrame { get; set; }
        public event EventHandler<OverlayViewFrame> PositionChanged;

        public event EventHandler<bool> HiddenChanged;
        public event EventHandler<bool> SelectedChanged;
        public event EventHandler<bool> HighlightChanged;

        public Action<object> OnTapAction { get; set; }

        public List<Vector3> Points { get; set; }

        Color _color;
        public Color Color
        {
            get => _color;
            set
            {
                _color = value;
                // Unlike Title, Color notifies on every set, even when the colour is the same.
                RaisePropertyChanged(() => Color);
            }
        }

        /// <summary>
        /// The null fallback is resolved inside the dispatched action. Handlers therefore receive
        /// whatever Relative2DFrame holds when the main thread runs the action, not what it held
        /// when the call was made.
        /// </summary>
        public void RaisePositionChanged(OverlayViewFrame newPosition = null)
        {
            InvokeOnMainThread(() =>
            {
                if (newPosition == null)
                    newPosition = Relative2DFrame;

                PositionChanged?.Invoke(this, newPosition);
            });
        }

        public void RaiseHiddenChanged(bool isHidden)
        {
            InvokeOnMainThread(() =>
            {
                HiddenChanged?.Invoke(this, isHidden);
            });
        }

        public void RaiseSelectedChanged(bool isSelected)
        {
            InvokeOnMainThread(() =>
            {
                SelectedChanged?.Invoke(this, isSelected);
            });
        }

        public void RaiseHiglightChanged(bool isHighlighted)
        {
            InvokeOnMainThread(() =>
            {
                HighlightChanged?.Invoke(this, isHighlighted);
            });
        }
    }
}

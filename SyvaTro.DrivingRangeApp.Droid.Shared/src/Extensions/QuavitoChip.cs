/*
 * A Material Chip subclass registered under a Java class name, so that layouts and the Android
 * runtime can create it by that name. Its extra colour property stores the value and applies it to
 * the chip as its background.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Google.Android.Material.Chip;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    [Register("syvatro.drivingrangeapp.views.QuavitoChip")]
    public class QuavitoChip : Chip
    {
        private Color _quavitoBackgroundColor;
        public Color QuavitoBackgroundColor
        {
            get => _quavitoBackgroundColor;
            set
            {
                _quavitoBackgroundColor = value;
                // ValueOf builds a single-colour state list, so the chip uses this colour in every
                // state.
                ChipBackgroundColor = ColorStateList.ValueOf(_quavitoBackgroundColor);
            }
        }

        /// <summary>
        /// This constructor is used by the runtime when it wraps an existing Java instance of the
        /// chip.
        /// </summary>
        protected QuavitoChip(IntPtr javaReference, JniHandleOwnership transfer): base(javaReference, transfer)
        {
        }

        public QuavitoChip(Context context) : base(context)
        {
        }

        public QuavitoChip(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public QuavitoChip(Context context, IAttributeSet attrs, int defStyleAttr) 
            : base(context, attrs, defStyleAttr)
        {
        }
    }
}

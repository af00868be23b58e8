/*
 * Visibility converters for views: an inverted bool form of VisibilityConverter, a string equality
 * check against the binding parameter, and a fixed mapping of true to Visible and false to Gone.
 */
using System;
using Android.Views;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    /// <summary>
    /// Inverted version of VisibilityConverter
    /// </summary>
    public class InvertedVisibilityConverter : VisibilityConverter
    {
        /// <summary>
        /// Only the default states are swapped, so true hides the view with Gone and false shows
        /// it. The inherited ConvertBack then returns true only for Gone.
        /// </summary>
        public InvertedVisibilityConverter(ViewStates viewStateIfTrue = ViewStates.Gone, ViewStates viewStateIfFalse = ViewStates.Visible) : base(viewStateIfTrue, viewStateIfFalse) { }
    }

    public class CompareStringsVisibilityConverter : MvxValueConverter<string, ViewStates>
    {
        private const ViewStates VISIBLEIFTRUE = ViewStates.Visible;
        private const ViewStates INVISIBLEIFFALSE = ViewStates.Gone;
        private const ViewStates INVISIBLE = ViewStates.Invisible;

        protected override ViewStates Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter holds the expected string. A missing or non-string parameter gives
            // Invisible, which keeps the view's layout space, unlike the Gone returned on a
            // mismatch.
            var stringToCompare = parameter as string;

            if(stringToCompare == null)
            {
                return INVISIBLE;
            }

            // The comparison is ordinal and case-sensitive. A null value with a non-null parameter
            // counts as a mismatch.
            if(stringToCompare != value)
            {
                return INVISIBLEIFFALSE;
            }

            return VISIBLEIFTRUE;
        }
    }

    /// <summary>
    /// Converts Visibility from bool and vice versa.
    /// Uses ViewStates.Visible if value is true.
    /// Uses ViewStates.Gone if value is false.
    /// </summary>
    public class VisibleOrGoneConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value ? ViewStates.Visible : ViewStates.Gone;
    }
}

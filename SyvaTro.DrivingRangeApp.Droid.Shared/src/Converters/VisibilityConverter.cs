using System;
using Android.Views;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    /// <summary>
    /// Converts Visibility from bool and vice versa.
    /// Supply your own ViewState value in the constructor to override and define which state should be displayed if the conversion if either true or false.
    /// </summary>
    public class VisibilityConverter : MvxValueConverter<bool, ViewStates>
    {
        /// <summary>
        /// The ViewState to use if the binding should output TRUE.
        /// Can also be called on to return back the state if the ViewState object we're mapping back to this bool is equal to what we would normally map from.
        /// In summary, ViewStateIfTrue is the bool = true equivalent.
        /// </summary>
        public ViewStates ViewStateIfTrue { get; }

        /// <summary>
        /// The ViewState to use if the binding should output FALSE.
        /// Can also be called on to return back the state if the ViewState object we're mapping back to this bool is not equal to what we would normally map from.
        /// In summary, ViewStateIfFalse is the bool = false equivalent.
        /// </summary>
        public ViewStates ViewStateIfFalse { get; }

        /// <summary>
        /// The defaults give Visible for true and Gone for false. Pass other states to change
        /// either mapping.
        /// </summary>
        public VisibilityConverter(ViewStates viewStateIfTrue = ViewStates.Visible, ViewStates viewStateIfFalse = ViewStates.Gone)
        {
            ViewStateIfTrue = viewStateIfTrue;
            ViewStateIfFalse = viewStateIfFalse;
        }

        protected override ViewStates Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value ? ViewStateIfTrue : ViewStateIfFalse;
        }

        /// <summary>
        /// Only ViewStateIfTrue maps back to true. With the defaults, both Invisible and Gone map
        /// back to false.
        /// </summary>
        protected override bool ConvertBack(ViewStates value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If we're actually mapping from a value that we normally would want to map into a view state, we will map the view state back to the outputting bool also assumed true.
            return value == ViewStateIfTrue ? true : false;
        }
    }
}

/*
 * Picks a table-cell background drawable resource id from a selection flag: false gives the plain
 * cell shape and true gives the selected shape.
 */
namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    using System;
    using System.Globalization;
    using MvvmCross.Converters;

    public class BackgroundResourceConverter : MvxValueConverter<bool, int>
    {
        protected override int Convert(bool value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value == false)
            {
                return Resource.Drawable.shape_table_cell;
            }

            return Resource.Drawable.shape_table_cell_selected;
        }
    }
}

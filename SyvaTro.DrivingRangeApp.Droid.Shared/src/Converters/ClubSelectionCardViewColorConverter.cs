/*
 * Maps a club's bag state to a card Color from a palette of three colors fixed when the converter
 * is constructed.
 */
using System;
using System.Globalization;
using Android.Graphics;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Models.Clubs;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class ClubSelectionCardViewColorConverter : MvxValueConverter<PracticeClubBagState, Color>
    {
        private readonly Color _defaultColor;
        private readonly Color _disabledColor;
        private readonly Color _selectedColor;

        /// <summary>
        /// This is the only constructor, so the three colors must be supplied in code. Nothing is
        /// resolved from resources here.
        /// </summary>
        public ClubSelectionCardViewColorConverter(Color defaultColor, Color disabledColor, Color selectedColor)
        {
            _defaultColor = defaultColor;
            _disabledColor = disabledColor;
            _selectedColor = selectedColor;
        }

        protected override Color Convert(PracticeClubBagState value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Selected and Disabled each get their own color. Every other enum value falls through
            // to the default color.
            return value switch
            {
                PracticeClubBagState.Selected => _selectedColor,
                PracticeClubBagState.Disabled => _disabledColor,
                _ => _defaultColor,
            };
        }
    }
}

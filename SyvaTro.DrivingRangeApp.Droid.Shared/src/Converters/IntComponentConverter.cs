/*
 * Turns an int into one decimal digit for display, chosen by the string given to the constructor:
 * "Ones", "Tens" or "Hundreds". Zero shows only in the ones slot, and a tens or hundreds digit the
 * number doesn't reach, or any other type string, gives an empty string. A null type string throws
 * when Convert calls Equals.
 */
using System;
using System.Globalization;
using MvvmCross.Converters;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Converters
{
    public class IntComponentConverter : MvxValueConverter<int, string>
    {
        private readonly string _type;

        public IntComponentConverter(string type)
        {
            _type = type;
        }

        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // Don't display zeroes nor hundreds, tens that don't exist.
            if(value == 0 && _type.Equals("Ones") == false)
            {
                return string.Empty;
            }

            var strValue = value.ToString();

            if(_type.Equals("Ones"))
            {
                if(value != 0) return strValue.Substring(strValue.Length - 1);
                return "0";
            }

            if(_type.Equals("Tens"))
            {
                if(strValue.Length <= 1) return string.Empty;
                // For 305 the text is "305", and this takes index 1, giving "0", so a zero inside
                // the number still shows. For 7 the length check above returns empty instead.
                return strValue.Substring(strValue.Length - 2, 1);
            }

            if(_type.Equals("Hundreds"))
            {
                if(strValue.Length <= 2) return string.Empty;
                return strValue.Substring(strValue.Length - 3, 1);
            }

            return string.Empty;
        }
    }
}

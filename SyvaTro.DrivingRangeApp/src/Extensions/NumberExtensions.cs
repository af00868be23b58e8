/*
 * Picks one decimal digit of an integer, counted from the right of its string form.
 */
namespace SyvaTro.DrivingRangeApp.Extensions
{
    public static class NumberExtensions
    {
        public static string ToString(this int value, NumberExtensionsComponents components)
        {
            if (value == 0 && components != NumberExtensionsComponents.None)
            {
                return "";
            }

            string stringValue = value.ToString();

            // For example, 457 gives Ones "7", Tens "5" and Hundreds "4", while 7 gives an empty
            // Tens.
            switch (components)
            {
                case NumberExtensionsComponents.Ones:
                    return (value == 0) ? "0" : stringValue.Substring(stringValue.Length - 1);

                case NumberExtensionsComponents.Tens:
                    return (stringValue.Length > 1) ? stringValue.Substring(stringValue.Length - 2, 1) : "";

                case NumberExtensionsComponents.Hundreds:
                    return (stringValue.Length > 2) ? stringValue.Substring(stringValue.Length - 3, 1) : "";

                // None and any unlisted value give an empty string, as does zero for every
                // component.
                default:
                    return "";
            }
        }
    }
}

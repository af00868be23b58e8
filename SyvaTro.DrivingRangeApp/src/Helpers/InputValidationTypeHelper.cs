/*
 * Maps two flags to a validation state: exactly one flag set gives Confirmed or Warning, while
 * both set or neither set give None.
 */
using SyvaTro.DrivingRangeApp.Constants;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class InputValidationTypeHelper
    {
        public static InputValidationType GetValidationType(bool confirmed, bool warning)
        {
            if (confirmed && !warning)
                return InputValidationType.Confirmed;
            else if (!confirmed && warning)
                return InputValidationType.Warning;
            return InputValidationType.None;
        }
    }
}

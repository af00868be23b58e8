/*
 * String checks for inline data content and for stripping keys down to letters and digits.
 */
using System.Linq;

namespace SyvaTro.AppCore.Extensions
{
    public static class StringExtensions
    {
        public static bool IsDataUrl(this string str)
        {
            // Also returns true for text starting with "<", which treats inline markup as data.
            return !string.IsNullOrWhiteSpace(str) && (str.StartsWith("data:", System.StringComparison.OrdinalIgnoreCase) || str.StartsWith("<", System.StringComparison.OrdinalIgnoreCase));
        }

        public static string ToSanitizedKey(this string key)
        {
            // Keeps only ASCII letters and digits, so "a-b_1" becomes "ab1".
            return new string(key.ToCharArray().Where(c => (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')).ToArray());
        }
    }
}

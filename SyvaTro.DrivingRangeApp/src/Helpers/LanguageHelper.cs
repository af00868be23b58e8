/*
 * Returns true only for the exact, case-sensitive codes ja-JP, zh-CN and zh-TW; "ja" or "ja-jp"
 * give false.
 */
namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class LanguageHelper
    {
        public static bool EnforceLineBreak(string languageCode)
        {
            if (languageCode == "ja-JP" || languageCode == "zh-CN" || languageCode == "zh-TW")
                return true;
            return false;
        }
    }
}

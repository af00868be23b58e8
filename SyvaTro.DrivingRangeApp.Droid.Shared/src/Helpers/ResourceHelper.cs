/*
 * Looks up Android resource ids by field name through reflection on the generated resource
 * classes. Each public method selects the resource class for one kind of resource.
 */
using System.Reflection;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    public static class ResourceHelper
    {
        private static int GetValue<TClass>(string resourceName)
        {
            // The field is static, so GetValue takes a null target. An unknown name makes GetField
            // return null and the call chain throw.
            return int.Parse(typeof(TClass).GetField(resourceName).GetValue(null).ToString());
        }

        public static int GetDrawableValue(string resourceName)
        {
            return GetValue<Resource.Drawable>(resourceName);
        }

        public static int GetDimensionValue(string resourceName)
        {
            return GetValue<Resource.Dimension>(resourceName);
        }

        public static int GetLayoutValue(string resourceName)
        {
            return GetValue<Resource.Layout>(resourceName);
        }

        public static int GetFontValue(string resourceName)
        {
            return GetValue<Resource.Font>(resourceName);
        }

        public static int GetColorValue(string resourceName)
        {
            return GetValue<Resource.Color>(resourceName);
        }
    }
}

/*
 * Null and liveness checks for Java-backed objects, plus a reflection-based unwrapping cast.
 */
using System;
using Android.App;
using Android.Util;
using AndroidX.Fragment.App;
using JObject = Java.Lang.Object;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class JavaObjectExtensions
    {
        public static bool IsNull(this JObject @object)
        {
            if (@object == null)
                return true;

            // A zero Handle means the managed wrapper no longer refers to a Java object, so it
            // counts as null.
            if (@object.Handle == IntPtr.Zero)
                return true;

            return false;
        }

        /// <summary>
        /// A null or released activity, or one that is finishing or destroyed, counts as dead.
        /// </summary>
        public static bool IsActivityDead(this Activity activity)
        {
            if (IsNull(activity))
                return true;

            if (activity.IsFinishing)
                return true;

            if (activity.IsDestroyed)
                return true;

            return false;
        }

        public static T Cast<T>(this JObject obj) where T : class
        {
            // Looks for a public property named "Instance" on the runtime type. The method returns
            // null when there is no such property or when its value is not a T.
            var instanceProp = obj.GetType().GetProperty("Instance");
            return instanceProp?.GetValue(obj, null) as T;
        }
    }
}

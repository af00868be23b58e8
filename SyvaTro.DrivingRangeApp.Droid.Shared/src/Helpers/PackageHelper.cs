/*
 * Checks for another app and reads its version name through the package manager. A package is
 * treated as present only if it has a launch intent.
 */
using Android.Content;
using Android.Content.PM;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    public static class PackageHelper
    {
        public static bool IsPackageInstalled(Context context, string packageName)
        {
            var packageManager = context.PackageManager;

            // A package with no launch intent counts as not installed, even if the system has it.
            var packageIntent = packageManager.GetLaunchIntentForPackage(packageName);
            if (packageIntent == null)
            {
                return false;
            }

            // The launch intent must also resolve to at least one activity that accepts the
            // default category.
            return packageManager.QueryIntentActivities(packageIntent, PackageInfoFlags.MatchDefaultOnly).Count > 0;
        }

        public static string GetPackageVersion(Context context, string packageName)
        {
            var packageManager = context.PackageManager;

            var packageIntent = packageManager.GetLaunchIntentForPackage(packageName);
            if (packageIntent == null)
            {
                return null;
            }

            // Flags of 0 request only the basic package info, which includes the version name.
            var packageInfo = packageManager.GetPackageInfo(packageName, 0);
            return packageInfo.VersionName;
        }
    }
}

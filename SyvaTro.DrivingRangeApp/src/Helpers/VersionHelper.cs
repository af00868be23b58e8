/*
 * Compares two version strings with System.Version, positive when versionB is greater, e.g. A
 * "1.2" and B "1.10" give 1. Invalid strings throw.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Helpers
{
    public static class VersionHelper
    {
        public static int CompareVersions(string versionA, string versionB)
        {
            var currentVersionObject = new Version(versionB);
            var storedVersionObject = new Version(versionA);
            return currentVersionObject.CompareTo(storedVersionObject);
        }
    }
}

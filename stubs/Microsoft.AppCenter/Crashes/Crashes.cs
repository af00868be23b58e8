// Plain stand-in for Microsoft.AppCenter.Crashes (a crash reporting service, not rebuilt): errors are
// accepted and dropped; the app logs them itself.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
        }
    }
}

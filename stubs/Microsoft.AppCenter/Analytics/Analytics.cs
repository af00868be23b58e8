// Plain stand-in for Microsoft.AppCenter.Analytics (an analytics service, not rebuilt): events are
// accepted and dropped.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}

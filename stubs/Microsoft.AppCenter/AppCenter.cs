// Plain stand-in for Microsoft.AppCenter (an analytics service, not served and not rebuilt): nothing
// here starts App Center, so it reports itself not configured.
namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static bool Configured => false;
    }
}

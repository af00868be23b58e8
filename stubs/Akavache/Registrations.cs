// Stands in for Akavache's Registrations (not served): starting names the application whose caches
// are opened.
namespace Akavache
{
    public static class Registrations
    {
        public static void Start(string applicationName)
        {
            BlobCache.ApplicationName = applicationName;
        }
    }
}

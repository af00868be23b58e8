/*
 * Loads named font files from the app's assets and caches them by path. Each path is loaded once
 * per process and then served from the static dictionary.
 */
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Helpers
{
    public static class TypefaceHelper
    {
        static readonly IDictionary<string, Typeface> CachedFonts = new Dictionary<string, Typeface>();

        static Typeface Load(AssetManager assetManager, string path)
        {
            // The first call for a path decides which asset manager loads it; later calls reuse
            // the cached typeface.
            if (!CachedFonts.ContainsKey(path))
            {
                CachedFonts.Add(path, Typeface.CreateFromAsset(assetManager, path));
            }

            return CachedFonts[path];
        }

        public static Typeface Regular(this AssetManager assetManager)
        {
            return Load(assetManager, "Lato-Regular.ttf");
        }

        public static Typeface RegularBold(this AssetManager assetManager)
        {
            return Load(assetManager, "Lato-Bold.ttf");
        }
        
        public static Typeface TitleFont(this AssetManager assetManager)
        {
            return Load(assetManager, "Oswald-Medium.ttf");
        }
    }
}

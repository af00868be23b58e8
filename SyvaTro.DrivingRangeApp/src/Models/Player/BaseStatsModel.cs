/*
 * Base for player stat tiles: an empty flag set by subclasses, plus a static scale and typefaces
 * shared by every stats model.
 */
using MvvmCross.ViewModels;
using SkiaSharp;

namespace SyvaTro.DrivingRangeApp.Models.Player
{
    public abstract class BaseStatsModel : MvxNotifyPropertyChanged
    {
        public bool IsEmpty { get; protected set; }

        public static float Scale { protected get; set; }

        public static SKTypeface OswaldTypeFace { protected get; set; }

        public static SKTypeface LatoTypeFace { get; set; }
    }
}

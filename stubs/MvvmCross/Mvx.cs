// Stands in for MvvmCross (not served here): the static door to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// Set by <see cref="MvxIoCProvider.Initialize"/>.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; internal set; }
    }
}

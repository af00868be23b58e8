// Stands in for MvvmCross (not served here): the last created instance of a singleton type.
namespace MvvmCross.Base
{
    public abstract class MvxSingleton<TInterface> where TInterface : class
    {
        /// <summary>
        /// Null until an implementation is created; nothing here creates one.
        /// </summary>
        public static TInterface Instance { get; private set; }

        protected MvxSingleton()
        {
            Instance = this as TInterface;
        }
    }
}

// Stands in for MvvmCross (not served here): the app object. Initialize registers the view model
// locator, loader and navigation service in Mvx.IoCProvider; a subclass picks the start screen.
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public class MvxApplication
    {
        public virtual void Initialize()
        {
            Mvx.IoCProvider.RegisterSingleton(CreateDefaultViewModelLocator());
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxNavigationService, MvxNavigationService>();
        }

        /// <summary>
        /// Called by the host before it starts the app again; nothing to undo here.
        /// </summary>
        public virtual void Reset()
        {
        }

        protected virtual IMvxViewModelLocator CreateDefaultViewModelLocator() => new MvxDefaultViewModelLocator();

        /// <summary>
        /// Registers IMvxAppStart; the host resolves it and calls StartAsync.
        /// </summary>
        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }
}

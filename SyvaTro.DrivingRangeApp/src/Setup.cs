using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using SyvaTro.AppCore.Helpers;
using SyvaTro.AppCore.IoC;
using SyvaTro.DrivingRangeApp.IoC;

namespace SyvaTro.DrivingRangeApp
{
    /// <summary>
    /// Starts the phone app on any platform, as the Android Setup does: the container and its
    /// loggers, the app's and the platform's modules, then PhoneApp and its start view model. The
    /// host hands in its presenter, its view finder and its platform module, which registers the
    /// data resolver the scene reader needs.
    /// </summary>
    public class Setup
    {
        private readonly IMvxViewPresenter _presenter;
        private readonly IMvxViewFinder _viewFinder;
        private readonly IQuavitoIoCModule _platformModules;

        public Setup(IMvxViewPresenter presenter, IMvxViewFinder viewFinder, IQuavitoIoCModule platformModules)
        {
            _presenter = presenter;
            _viewFinder = viewFinder;
            _platformModules = platformModules;
        }

        public async Task<PhoneApp> StartAsync()
        {
            var provider = MvxIoCProvider.Initialize();
            provider.RegisterSingleton(_presenter);
            provider.RegisterSingleton(_viewFinder);
            provider.RegisterSingleton<IMvxLogProvider>(new MvxSerilogLogProvider());
            provider.RegisterType<ILoggerFactory, QuavitoMvxLoggerFactory>();
            provider.RegisterType<ILogger, QuavitoMvxLogger>();
            provider.RegisterType(typeof(ILogger<>), typeof(QuavitoMvxLogger<>));

            // The thread that starts the app is its main thread; a console host has no context of
            // its own, so the default one posts to the thread pool.
            var mainThreadContext = SynchronizationContext.Current ?? new SynchronizationContext();
            _ = new QuavitoIocProvider(provider, new ConsumerAppServiceModules(mainThreadContext), _platformModules);

            var app = new PhoneApp();
            app.Initialize();
            await provider.Resolve<IMvxAppStart>().StartAsync();
            return app;
        }
    }
}

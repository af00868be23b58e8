using Android.Content;
using MvvmCross;
using MvvmCross.Binding;
using MvvmCross.Converters;
using MvvmCross.IoC;
using Microsoft.Extensions.Logging;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Core;
using SkiaSharp.Views.Android;
using SyvaTro.AppCore.Controls;
using SyvaTro.AppCore.Helpers;
using SyvaTro.AppCore.Services;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.AppCore.Views.Adapters;
using SyvaTro.AppCore.Views.Converters;
using SyvaTro.AppCore.Views.Presenters;

namespace SyvaTro.AppCore
{
    public abstract class QuavitoAndroidSetup<TApplication>: MvxAndroidSetup<TApplication>
        where TApplication : class, IMvxApplication, new()
    {
        /// <inheritdoc />
        /// <summary>
        /// Method for registering Ioc in the Android app.
        /// </summary>
        protected override IMvxIoCProvider InitializeIoC()
        {
            var instance = base.InitializeIoC();

            // Runs after base.InitializeIoC so the provider exists. An override that skips the
            // base call drops both service registrations.
            RegisterAppCoreServices(instance);

            return instance;
        }

        /// <summary>
        /// Override this method for your custom resolving of services.
        /// </summary>
        /// <param name="provider">An IoC provider.</param>
        protected virtual void RegisterAppCoreServices(IMvxIoCProvider provider)
        {
            // Lazy singletons are built on first resolve and then shared.
            provider.LazyConstructAndRegisterSingleton<IQuavitoDataResolverService, QuavitoDataResolverService>();
            provider.LazyConstructAndRegisterSingleton<IQuavitoSceneReaderService, QuavitoSceneReaderService>();
        }

        /// <inheritdoc />
        /// <summary>
        /// Method for exposing logging services in the Android app.
        /// </summary>
        protected override void InitializeLoggingServices()
        {
            base.InitializeLoggingServices();

            // Called after the base logging setup, so registrations made there are found by the
            // checks below and kept.
            RegisterAppCoreLogging();
        }

        /// <summary>
        /// Override this method for your app specific logging
        /// </summary>
        protected virtual void RegisterAppCoreLogging()
        {
            // Each check keeps an existing registration; only missing ones get the Quavito defaults.
            if (!Mvx.IoCProvider.CanResolve<ILoggerFactory>())
                Mvx.IoCProvider.RegisterType<ILoggerFactory, QuavitoMvxLoggerFactory>();
            if (!Mvx.IoCProvider.CanResolve<ILogger>())
                Mvx.IoCProvider.RegisterType<ILogger, QuavitoMvxLogger>();
            // ILogger<> is an open generic, so it is registered by Type to map each ILogger<T> to
            // QuavitoMvxLogger<T>.
            if (!Mvx.IoCProvider.TryResolve(typeof(ILogger<>), out var result))
                Mvx.IoCProvider.RegisterType(typeof(ILogger<>), typeof(QuavitoMvxLogger<>));
        }
    }
}

/*
 * Declares the registrations an IoC module can make: interface-to-type mappings, either transient
 * or singleton with an options flag, delegate factories, open generic singletons, singletons
 * produced by a callback, and plain concrete types.
 */
using System;

namespace SyvaTro.AppCore.IoC
{
    /// <summary>
    /// The registrations modules make.
    /// </summary>
    public interface IQuavitoIoCProvider
    {
        void RegisterType<TInterface, TType>(IoCProviderOptions options = IoCProviderOptions.None)
            where TInterface : class
            where TType : class, TInterface;

        void RegisterTypeAsSingleton<TInterface, TType>(IoCProviderOptions options = IoCProviderOptions.None)
            where TInterface : class
            where TType : class, TInterface;

        void RegisterDelegateFactory<TType, TDelegateType>() where TType : class where TDelegateType : class;

        void RegisterGenericAsSingleton(Type interfaceType, Type implementationType);

        /// <summary>
        /// The callback is handed the provider, so the instance it returns can be built from other
        /// registrations.
        /// </summary>
        void RegisterLazyAsSingleton<TInterface>(Func<IQuavitoIoCProvider, TInterface> lazyImplementationCallback) where TInterface : class;

        void RegisterType<TType>() where TType : class;
    }
}

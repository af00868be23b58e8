// Stands in for MvvmCross (not served here): the IoC container's contract.
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        void RegisterType<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface;

        void RegisterType<TType>() where TType : class;

        /// <summary>
        /// An open generic interface (ILogger&lt;&gt;) maps each closed form to the implementation
        /// closed over the same arguments.
        /// </summary>
        void RegisterType(Type interfaceType, Type implementationType);

        void RegisterType(Type interfaceType, Func<object> constructor);

        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;

        void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;

        void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface;

        bool CanResolve<T>() where T : class;

        bool CanResolve(Type type);

        T Resolve<T>() where T : class;

        object Resolve(Type type);

        bool TryResolve<T>(out T resolved) where T : class;

        bool TryResolve(Type type, out object resolved);

        T IoCConstruct<T>() where T : class;

        object IoCConstruct(Type type);
    }
}

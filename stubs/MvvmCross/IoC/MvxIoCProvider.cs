// Stands in for MvvmCross (not served here): a container with constructor injection, singletons,
// lazy singletons, factories and open generic registrations.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Base;

namespace MvvmCross.IoC
{
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Type, Func<object>> _resolvers = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, Type> _openGenerics = new Dictionary<Type, Type>();
        private readonly ThreadLocal<HashSet<Type>> _constructing = new ThreadLocal<HashSet<Type>>(() => new HashSet<Type>());

        /// <summary>
        /// Creates the container, makes it <see cref="Mvx.IoCProvider"/>, and registers it and the
        /// main-thread dispatcher, which runs work inline.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            var provider = new MvxIoCProvider();
            Mvx.IoCProvider = provider;
            provider.RegisterSingleton<IMvxIoCProvider>(provider);
            // MvvmCross's own Initialize registers no main-thread dispatcher; there the platform
            // setup registers one that posts work to the UI thread. This stub registers one here,
            // which its comment says runs work inline on the calling thread.
            provider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxInlineMainThreadAsyncDispatcher());
            return provider;
        }

        public void RegisterType<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
            => RegisterType(typeof(TInterface), typeof(TType));

        public void RegisterType<TType>() where TType : class => RegisterType(typeof(TType), typeof(TType));

        public void RegisterType(Type interfaceType, Type implementationType)
        {
            if (interfaceType.IsGenericTypeDefinition)
            {
                lock (_lock)
                {
                    _openGenerics[interfaceType] = implementationType;
                }
                return;
            }

            RegisterType(interfaceType, () => IoCConstruct(implementationType));
        }

        public void RegisterType(Type interfaceType, Func<object> constructor)
        {
            lock (_lock)
            {
                _resolvers[interfaceType] = constructor;
            }
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => RegisterType(typeof(TInterface), () => theObject);

        public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            var created = false;
            TInterface instance = null;
            var gate = new object();
            RegisterType(typeof(TInterface), () =>
            {
                lock (gate)
                {
                    if (!created)
                    {
                        instance = constructor();
                        created = true;
                    }
                    return instance;
                }
            });
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>()
            where TInterface : class
            where TType : class, TInterface
            => RegisterSingleton<TInterface>(() => (TInterface)IoCConstruct(typeof(TType)));

        public bool CanResolve<T>() where T : class => CanResolve(typeof(T));

        public bool CanResolve(Type type) => FindResolver(type) != null;

        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            // A missing registration throws InvalidOperationException in this stub, whereas
            // MvvmCross throws its MvxIoCResolveException, so code that catches only that type
            // will not catch this.
            var resolver = FindResolver(type)
                ?? throw new InvalidOperationException($"No registration for {type.FullName}.");
            return resolver();
        }

        public bool TryResolve<T>(out T resolved) where T : class
        {
            var found = TryResolve(typeof(T), out var value);
            resolved = (T)value;
            return found;
        }

        public bool TryResolve(Type type, out object resolved)
        {
            var resolver = FindResolver(type);
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Uses the public constructor with the most parameters that can all be resolved (or have
        /// a default value), resolving each parameter from this container.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            if (!_constructing.Value.Add(type))
                throw new InvalidOperationException($"Circular dependency while constructing {type.FullName}.");

            try
            {
                var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
                foreach (var constructor in constructors)
                {
                    var parameters = constructor.GetParameters();
                    if (!parameters.All(p => p.HasDefaultValue || CanResolve(p.ParameterType)))
                        continue;

                    var arguments = parameters
                        .Select(p => CanResolve(p.ParameterType) ? Resolve(p.ParameterType) : p.DefaultValue)
                        .ToArray();
                    return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, arguments, null);
                }

                var missing = constructors.FirstOrDefault()?.GetParameters()
                    .Where(p => !p.HasDefaultValue && !CanResolve(p.ParameterType))
                    .Select(p => p.ParameterType.Name);
                // This is also an InvalidOperationException, where MvvmCross reports a parameter
                // it cannot resolve with MvxIoCResolveException.
                throw new InvalidOperationException(
                    $"Cannot construct {type.FullName}: no registration for {string.Join(", ", missing ?? new[] { "a public constructor" })}.");
            }
            finally
            {
                _constructing.Value.Remove(type);
            }
        }

        private Func<object> FindResolver(Type type)
        {
            lock (_lock)
            {
                if (_resolvers.TryGetValue(type, out var resolver))
                    return resolver;

                if (type.IsGenericType && !type.IsGenericTypeDefinition
                    && _openGenerics.TryGetValue(type.GetGenericTypeDefinition(), out var implementation))
                {
                    var closed = implementation.MakeGenericType(type.GetGenericArguments());
                    return () => IoCConstruct(closed);
                }
            }

            return null;
        }
    }
}

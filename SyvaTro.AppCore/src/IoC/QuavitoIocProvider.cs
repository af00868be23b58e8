/*
 * Adapts an MvvmCross IMvxIoCProvider to the IQuavitoIoCProvider interface, forwarding most
 * registrations and resolutions straight to it. Modules passed to the constructor register their
 * services through this wrapper as soon as it is built. RegisterDelegateFactory lets a delegate
 * type act as a factory: the container builds the delegate through MakeDelegate. Invoking that
 * delegate calls ConstructFromDelegateCallback, which fills a constructor of the target type from
 * container services plus the delegate's own arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.IoC;
using SyvaTro.AppCore.Extensions;

namespace SyvaTro.AppCore.IoC
{
    public class QuavitoIocProvider : IQuavitoIoCProvider
    {
        public IMvxIoCProvider Provider { get; }

        public QuavitoIocProvider(IMvxIoCProvider mvxProvider, params IQuavitoIoCModule[] modules)
        {
            Provider = mvxProvider;

            // Passing null for the params array skips module loading; passing no modules gives an
            // empty array, so the loop does nothing.
            if (modules == default)
                return;

            foreach (var module in modules)
            {
                module.Load(this);
            }

        }

        public void RegisterType<TInterface, TType>(IoCProviderOptions options = IoCProviderOptions.None)
            where TInterface : class
            where TType : class, TInterface
        {
            ThrowIfNotSupported(options);

            Provider.RegisterType<TInterface, TType>();
        }

        public void RegisterTypeAsSingleton<TInterface, TType>(IoCProviderOptions options = IoCProviderOptions.None)
            where TInterface : class
            where TType : class, TInterface
        {
            ThrowIfNotSupported(options);

            // MvvmCross creates the instance on first resolution rather than now, and reuses it
            // afterwards.
            Provider.LazyConstructAndRegisterSingleton<TInterface, TType>();
        }

        /// <summary>
        /// Compiles a lambda with the delegate's Invoke signature. Its body calls
        /// ConstructFromDelegateCallback with the target type, the delegate type, the parameter
        /// expressions and the arguments boxed into an object array, then casts the result to the
        /// delegate's return type. For a delegate IWidget Make(string name) it behaves like name
        /// =&gt; (IWidget)ConstructFromDelegateCallback(typeof(TType), typeof(Make), params, new
        /// object[] { name }).
        /// </summary>
        protected virtual Delegate MakeDelegate<TType, TDelegateType>()
        {
            Type type = typeof(TType);
            Type delegateType = typeof(TDelegateType);

            var delegateInfo = delegateType.GetTypeInfo().GetDeclaredMethod("Invoke");
            var delegateParams = delegateInfo.GetParameters()
                .Select(pi => Expression.Parameter(pi.ParameterType, pi.Name))
                .ToList();

            Expression body = null;

            if (body == default)
            {
                Expression[] constructFromCallbackParams = new Expression[]
                {
                    Expression.Constant(type),
                    Expression.Constant(delegateType),
                    Expression.Constant(delegateParams),
                    Expression.NewArrayInit(typeof(object), delegateParams.Select(p => Expression.TypeAs(p, typeof(object))))
                };

                // NonPublic is needed because the callback is protected.
                var callbackMethodInfo = GetType().GetMethod(nameof(ConstructFromDelegateCallback), BindingFlags.Instance | BindingFlags.NonPublic);
                var constructFromCallbackCall = Expression.Call(Expression.Constant(this), callbackMethodInfo, constructFromCallbackParams);
                body = Expression.Convert(constructFromCallbackCall, delegateInfo.ReturnType);
            }

            return Expression.Lambda(delegateType, body, delegateParams).Compile();
        }

        /// <summary>
        /// Walks the public constructors of the type, filling each parameter from the container
        /// first, otherwise from the next unused delegate argument, which must have exactly the
        /// parameter's type; any other parameter abandons that constructor. Delegate arguments are
        /// consumed strictly in order, and leftover ones are ignored. The last constructor in
        /// GetConstructors order that fills a non-empty list wins, so parameterless constructors
        /// are never chosen. Example: for (ILogger log, string name) with argument "a", log comes
        /// from the container if it resolves and name takes delegateArgs[0].
        /// </summary>
        protected virtual object ConstructFromDelegateCallback(Type type, Type delegateType, List<ParameterExpression> delegateParams, params object[] delegateArgs)
        {
            var finalParamList = new Dictionary<string, object>();
            ConstructorInfo finalCtor = default;

            foreach (var ctor in type.GetConstructors())
            {
                var delParamsIdx = 0;
                var paramList = new Dictionary<string, object>();

                foreach (var ctorParam in ctor.GetParameters())
                {
                    // A container match wins even when a delegate argument of the same type is
                    // waiting, and it does not advance the delegate index.
                    if (Provider.TryResolve(ctorParam.ParameterType, out object paramValue))
                    {
                        paramList.Add(ctorParam.Name, paramValue);
                    }
                    else
                    {
                        var delParam = delegateParams.ElementAtOrDefault(delParamsIdx);

                        if (delParam != default && delParam.Type == ctorParam.ParameterType)
                        {
                            paramList.Add(ctorParam.Name, delegateArgs[delParamsIdx]);
                            delParamsIdx++;
                        }
                        else
                        {
                            // Logging is optional: nothing is written if the global MvvmCross
                            // provider is absent or has no logger registered.
                            if (MvvmCross.Mvx.IoCProvider != default && MvvmCross.Mvx.IoCProvider.TryResolve(out ILogger<QuavitoIocProvider> logger))
                            {
                                logger.LogCritical($"Could not match {type.Name} ctor parameter {ctorParam.ParameterType} {ctor.Name} "
                                    + $"with a parameter in the {delegateType.Name} delegate.");
                            }

                            paramList.Clear();
                            break;
                        }
                    }
                }

                if (paramList.Any())
                {
                    finalCtor = ctor;
                    finalParamList = paramList;
                }
            }

            if (finalCtor == default || !finalParamList.Any())
            {
                throw new ArgumentException("Could not match " + delegateType.Name + " delegate with any constructor on " + type.Name);
            }

            return finalCtor.Invoke(finalParamList.Values.ToArray());
        }

        public void RegisterDelegateFactory<TType, TDelegateType>() where TType : class where TDelegateType : class
        {
            if (!typeof(TDelegateType).IsDelegate())
            {
                throw new ArgumentException($"{typeof(TDelegateType)} is not a delegate type");
            }

            // Wrapping MakeDelegate in a Func defers building the delegate until the container
            // resolves TDelegateType.
            Provider.RegisterType(typeof(TDelegateType), new Func<object>(MakeDelegate<TType, TDelegateType>));
        }

        public void RegisterGenericAsSingleton(Type interfaceType, Type implementationType)
        {
            Provider.RegisterType(interfaceType, implementationType);
        }

        public void RegisterLazyAsSingleton<TInterface>(Func<IQuavitoIoCProvider, TInterface> lazyImplementationCallback) where TInterface : class
        {
            // The callback receives this wrapper, letting it resolve its own dependencies through
            // the same container.
            Provider.RegisterSingleton(() => lazyImplementationCallback(this));
        }

        public TInterface Resolve<TInterface>() where TInterface : class
        {
            return Provider.Resolve<TInterface>();
        }

        public object Resolve(Type type)
        {
            return Provider.Resolve(type);
        }

        public void RegisterType<TType>() where TType : class
        {
            Provider.RegisterType<TType>();
        }

        private static void ThrowIfNotSupported(IoCProviderOptions options)
        {
            // Only the exact AllowCircularDependencies value is rejected; any other options value
            // is accepted and has no further effect.
            if (options == IoCProviderOptions.AllowCircularDependencies)
            {
                throw new NotSupportedException("MvvmCross IoC does not support circular dependencies. See https://www.mvvmcross.com/documentation/fundamentals/inversion-of-control-ioc#what-happens-if-a-needs-a-b-which-needs-an-a-which--");
            }
        }
    }
}

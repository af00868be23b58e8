/*
 * Checks QuavitoIocProvider over an MvvmCross MvxIoCProvider that loads a module. Singletons and
 * lazy singletons are built on first Resolve and then shared, and a delegate factory type joins
 * container services with call arguments. Unsupported registrations throw. The module registers a
 * Clock singleton, the Reading.Factory delegate and a lazily built string list whose builder
 * records the provider it receives.
 */
using System;
using System.Collections.Generic;
using MvvmCross.IoC;
using SyvaTro.AppCore.IoC;
using Xunit;

namespace SyvaTro.Tests.AppCore
{
    public class IocProviderTests
    {
        public interface IClock
        {
        }

        public class Clock : IClock
        {
            /// <summary>
            /// Static count of Clock constructions, reset by the test before the provider is built.
            /// </summary>
            public static int Created;

            public Clock() => Created++;
        }

        public class Reading
        {
            public Reading(IClock clock, int value)
            {
                Clock = clock;
                Value = value;
            }

            public IClock Clock { get; }

            public int Value { get; }

            /// <summary>
            /// Takes only the int; the IClock argument of the constructor is filled from the
            /// container.
            /// </summary>
            public delegate Reading Factory(int value);
        }

        private class Module : IQuavitoIoCModule
        {
            public readonly List<IQuavitoIoCProvider> LazyCalls = new List<IQuavitoIoCProvider>();

            public void Load(IQuavitoIoCProvider provider)
            {
                provider.RegisterTypeAsSingleton<IClock, Clock>();
                provider.RegisterDelegateFactory<Reading, Reading.Factory>();
                // Records each provider the builder is called with, so the test can check it runs
                // once and receives the QuavitoIocProvider itself.
                provider.RegisterLazyAsSingleton<IList<string>>(p =>
                {
                    LazyCalls.Add(p);
                    return new List<string>();
                });
            }
        }

        [Fact]
        public void ModulesRegisterLazySingletons()
        {
            var module = new Module();
            Clock.Created = 0;
            var provider = new QuavitoIocProvider(new MvxIoCProvider(), module);

            // Loading the module builds nothing yet: no Clock and no list.
            Assert.Equal(0, Clock.Created);
            Assert.Empty(module.LazyCalls);
            Assert.Same(provider.Resolve<IClock>(), provider.Resolve<IClock>());
            Assert.Same(provider.Resolve<IList<string>>(), provider.Resolve<IList<string>>());
            // Two resolves built one Clock, and the lazy builder ran once.
            Assert.Equal(1, Clock.Created);
            Assert.Same(provider, Assert.Single(module.LazyCalls));
        }

        [Fact]
        public void DelegateFactoriesBuildWithContainerAndCallArguments()
        {
            var provider = new QuavitoIocProvider(new MvxIoCProvider(), new Module());

            var factory = provider.Resolve<Reading.Factory>();
            var first = factory(5);
            var second = factory(6);

            Assert.Equal(5, first.Value);
            Assert.Equal(6, second.Value);
            // The factory takes the container's singleton Clock.
            Assert.Same(provider.Resolve<IClock>(), first.Clock);
            // A second type argument that is no delegate type is rejected.
            Assert.Throws<ArgumentException>(() => provider.RegisterDelegateFactory<Reading, Clock>());
            // The AllowCircularDependencies option is refused.
            Assert.Throws<NotSupportedException>(() => provider.RegisterType<IClock, Clock>(IoCProviderOptions.AllowCircularDependencies));
        }
    }
}

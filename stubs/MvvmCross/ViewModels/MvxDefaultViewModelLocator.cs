// Stands in for MvvmCross (not served here): builds a view model through the IoC container
// (constructor injection), then calls Prepare(), Prepare(parameter) and starts Initialize.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using Serilog;

namespace MvvmCross.ViewModels
{
    public class MvxDefaultViewModelLocator : IMvxViewModelLocator
    {
        public IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs)
            => Load(viewModelType, false, null);

        public IMvxViewModel Load<TParameter>(Type viewModelType, TParameter param, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs)
            => Load(viewModelType, true, param);

        private static IMvxViewModel Load(Type viewModelType, bool hasParameter, object parameter)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            viewModel.Prepare();
            if (hasParameter)
                PrepareWith(viewModel, parameter);

            // A failed Initialize is logged; the view model stays shown, as a view would.
            viewModel.InitializeTask = MvxNotifyTask.Create(InitializeAsync(viewModel),
                exception => Log.Error(exception, "{ViewModel}.Initialize failed", viewModelType.Name));
            return viewModel;
        }

        /// <summary>
        /// Calls the Prepare of the IMvxViewModel&lt;T&gt; whose T takes the parameter; a view
        /// model that takes none ignores it.
        /// </summary>
        private static void PrepareWith(IMvxViewModel viewModel, object parameter)
        {
            var withParameter = viewModel.GetType().GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxViewModel<>)
                    && (parameter == null || i.GetGenericArguments()[0].IsInstanceOfType(parameter)));
            withParameter?.GetMethod(nameof(IMvxViewModel<object>.Prepare))
                .Invoke(viewModel, BindingFlags.DoNotWrapExceptions, null, new[] { parameter }, null);
        }

        // Async so that a synchronous throw also lands in the task.
        private static async Task InitializeAsync(IMvxViewModel viewModel) => await viewModel.Initialize();
    }
}

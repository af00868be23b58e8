/*
 * Base for view models that take a parameter and return a result through MvvmCross navigation.
 * When the view finishes, a still-pending CloseCompletionSource is cancelled so that a caller
 * awaiting the result does not wait forever. Both token lists are disposed before the MvvmCross
 * base runs.
 */
using System.Threading.Tasks;
using SyvaTro.AppCore.Services.Interfaces;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseViewModel<TParameter, TResult> : BaseViewModel, IMvxViewModel<TParameter, TResult>
        where TParameter : class
        where TResult : class
    {
        public abstract void Prepare(TParameter parameter);

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        #region Constructors
        protected BaseViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService) : base(eventService, navigationService)
        {
        }
        #endregion

        #region Lifecycle
        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Cancellation happens only when viewFinishing is true and the task has not completed
            // or faulted. A result already set is left untouched.
            if (viewFinishing && CloseCompletionSource != null &&
                !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
                CloseCompletionSource?.TrySetCanceled();
            DisposeEvents();
            DisposeLonglifeEvents();
            base.ViewDestroy(viewFinishing);
        }
        #endregion
    }
}

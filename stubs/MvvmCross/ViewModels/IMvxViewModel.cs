// Stands in for MvvmCross (not served here): a view model and its lifecycle. The navigation service
// calls Prepare and Initialize; the presenter calls the View* methods as it shows and closes views.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModel
    {
        MvxNotifyTask InitializeTask { get; set; }

        void Prepare();

        Task Initialize();

        void ViewCreated();

        void ViewAppearing();

        void ViewAppeared();

        void ViewDisappearing();

        void ViewDisappeared();

        void ViewDestroy(bool viewFinishing = true);
    }

    /// <summary>
    /// Prepare(parameter) runs after Prepare() and before Initialize.
    /// </summary>
    public interface IMvxViewModel<TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    public interface IMvxViewModel<TParameter, TResult> : IMvxViewModel<TParameter>
    {
    }
}

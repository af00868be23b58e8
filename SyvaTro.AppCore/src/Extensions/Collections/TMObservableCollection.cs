using System.Collections.Specialized;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.ViewModels;

namespace SyvaTro.AppCore.Extensions.Collections
{
    /// <summary>
    /// Raises its collection notices through the main-thread dispatcher of the IoC provider it was
    /// given, or at once when that provider is null or holds none.
    /// </summary>
    public class TMObservableCollection<T> : MvxObservableCollection<T>
    {
        private readonly IMvxMainThreadAsyncDispatcher _dispatcher;

        public TMObservableCollection() : this(Mvx.IoCProvider)
        {
        }

        public TMObservableCollection(IMvxIoCProvider ioCProvider)
        {
            ioCProvider?.TryResolve(out _dispatcher);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_dispatcher == null)
            {
                base.OnCollectionChanged(e);
                return;
            }

            _dispatcher.ExecuteOnMainThreadAsync(() => base.OnCollectionChanged(e));
        }
    }
}

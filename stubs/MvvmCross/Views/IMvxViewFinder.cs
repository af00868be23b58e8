// Stands in for MvvmCross (not served here): maps a view model type to the view type that shows it.
using System;

namespace MvvmCross.Views
{
    public interface IMvxViewFinder
    {
        /// <summary>
        /// Null when no view shows the view model.
        /// </summary>
        Type GetViewType(Type viewModelType);
    }
}

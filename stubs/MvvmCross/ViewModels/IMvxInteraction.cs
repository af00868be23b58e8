// Stands in for MvvmCross (not served here): a request from a view model that its view handles.
using System;

namespace MvvmCross.ViewModels
{
    public interface IMvxInteraction
    {
        event EventHandler Requested;
    }

    public interface IMvxInteraction<T>
    {
        event EventHandler<T> Requested;
    }
}

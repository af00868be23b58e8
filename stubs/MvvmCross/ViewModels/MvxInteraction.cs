// Stands in for MvvmCross (not served here): raises an interaction request to whoever listens.
using System;

namespace MvvmCross.ViewModels
{
    public class MvxInteraction : IMvxInteraction
    {
        public event EventHandler Requested;

        public void Raise() => Requested?.Invoke(this, EventArgs.Empty);
    }

    public class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<T> Requested;

        public void Raise(T request) => Requested?.Invoke(this, request);
    }
}

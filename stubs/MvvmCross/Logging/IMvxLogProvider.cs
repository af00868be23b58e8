// Stands in for MvvmCross (not served here): hands out named logs.
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLogProvider
    {
        IMvxLog GetLogFor<T>();

        IMvxLog GetLogFor(string name);

        IDisposable OpenNestedContext(string message);
    }
}

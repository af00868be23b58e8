/*
 * IDisposable that runs an optional callback on Dispose. With no callback, disposing does nothing.
 * Each Dispose call runs the callback again.
 */
using System;

namespace SyvaTro.Api.Devices.Logging.LogProviders
{
    internal class DisposableAction : IDisposable
    {
        private readonly Action _onDispose;

        public DisposableAction(Action onDispose = null)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            if (_onDispose != null)
            {
                _onDispose();
            }
        }
    }
}

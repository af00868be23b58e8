/*
 * Holds the ILoginApi shared by the API classes and clears it through the standard Dispose
 * pattern, whether reached from Dispose or from the finalizer. After disposal LoginApi is null, so
 * subclass calls that read LoginApi.Login can no longer be made.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Interfaces;

namespace SyvaTro.Api.Range.Apis
{
    internal abstract class ApiBase : IApiBase
    {
        protected ILoginApi LoginApi { get; private set; }

        protected ApiBase(ILoginApi loginApi)
        {
            LoginApi = loginApi;
        }

        ~ApiBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            LoginApi = null;
        }
    }
}

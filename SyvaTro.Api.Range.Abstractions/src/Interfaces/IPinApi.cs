/*
 * Declares pin code handling. The PinCodeModel that GetPinCode returns is the type that
 * RefreshPinCode and ReleasePinCode take back.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.PinCodes;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IPinApi
    {
        /// <summary>
        /// Each call accepts an optional ILogin that defaults to null.
        /// </summary>
        public Task<PinCodeModel> GetPinCode(PinCodeRequest request, Authentication.ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        public Task<PinCodeModel> RefreshPinCode(PinCodeModel model, Authentication.ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        public Task ReleasePinCode(PinCodeModel model, Authentication.ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}

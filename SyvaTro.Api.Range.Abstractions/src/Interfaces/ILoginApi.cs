/*
 * Exposes a settable ILogin. IRangeClient inherits it through this interface.
 */
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ILoginApi
    {
        ILogin Login { get; set; }
    }
}

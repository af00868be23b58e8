using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Read a token
    /// </summary>
    public interface ITokenService
    {
        /// <summary>
        /// Reads the scope values carried in the given token.
        /// </summary>
        IEnumerable<string> GetScopes(string token);
    }
}

using SyvaTro.Api.Range.Abstractions.Models;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Version service.
    /// </summary>
    public interface IVersionService
    {
        /// <summary>
        /// Returns true if minimum build version is newer than current build version.
        /// </summary>
        bool IsUpdateRequired(SystemVersion backendVersion);
    }
}

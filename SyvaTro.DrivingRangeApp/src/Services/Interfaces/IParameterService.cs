using System.Collections.Generic;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Supplies the list of measurement parameters the app can show.
    /// </summary>
    public interface IParameterService
    {
        /// <summary>
        /// Get all available measure parameters with settings
        /// </summary>
        IList<Models.TMParameter> AvailableParameters { get; }
    }
}

using System.Collections.Generic;
using SyvaTro.DrivingRangeApp.Debugging.Models;

namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    /// <summary>
    /// Turns debug mode on and off and holds the debug menu.
    /// </summary>
    public interface IDebugService
    {
        void Enable();

        void Disable();

        IReadOnlyList<DebugMenuItem> DebugMenuItems { get; }
    }
}

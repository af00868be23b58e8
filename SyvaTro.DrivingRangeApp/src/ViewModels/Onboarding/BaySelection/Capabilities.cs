using System;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    /// <summary>
    /// The selection layers a dynamic bay rendering is built with.
    /// </summary>
    [Flags]
    public enum Capabilities
    {
        LocationSelection = 1,
        AreaSelection = 2
    }
}

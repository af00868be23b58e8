/*
 * Exposes App Center's static Configured flag through the IAppCenter interface.
 */
using Microsoft.AppCenter;

namespace SyvaTro.DrivingRangeApp.Abstraction
{
    public sealed class AppCenterImplementation : IAppCenter
    {
        public bool Configured => AppCenter.Configured;
    }
}

/*
 * Looks for "oneplus" case-insensitively anywhere in the device model or the device name, so a
 * match in just one of them is enough.
 */
using System;
using System.Linq;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.UseCases
{
    public class IsOnePlusDeviceUseCase
    {
        private readonly ISystemInfoService _systemInfoService;

        public IsOnePlusDeviceUseCase(ISystemInfoService systemInfoService)
        {
            _systemInfoService = systemInfoService;
        }

        public bool Run() => new[] { _systemInfoService.DeviceModel, _systemInfoService.DeviceName }.Any(m => m.ToLowerInvariant().Contains("oneplus"));
    }
}

/*
 * Passed between the preset screens: the preset to edit and a delegate that simulates a shot from
 * a given preset.
 */
using System;
using MvvmCross.IoC;
using SyvaTro.DrivingRangeApp.Debugging.Models;

namespace SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot
{
    public class SimulateShotParameters
    {
        public SimulateShotPreset Item { get; set; }
        public Action<SimulateShotPreset> SimulatePreset { get; set; }
    }
}

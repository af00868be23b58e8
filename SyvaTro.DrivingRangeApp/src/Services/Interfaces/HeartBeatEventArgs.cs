/*
 * Carries one flag that tells event handlers whether a connection is up.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public class HeartBeatEventArgs : EventArgs
    {
        public bool Connected { get; set; }
    }
}

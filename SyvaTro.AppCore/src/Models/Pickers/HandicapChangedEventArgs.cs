/*
 * Event arguments carrying a nullable handicap. The parameterless constructor leaves it null, and
 * the other constructor sets it.
 */
using System;

namespace SyvaTro.AppCore.Models.Pickers
{
    public class HandicapChangedEventArgs : EventArgs
    {
        public double? Handicap { get; set; }

        public HandicapChangedEventArgs() { }

        public HandicapChangedEventArgs(double? handicap)
        {
            Handicap = handicap;
        }
    }
}

/*
 * Exception that carries only a message, for the debugging tools.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Debugging.Services
{
    public class KillAppException : Exception
    {
        public KillAppException(string message) : base(message)
        {
        }
    }
}

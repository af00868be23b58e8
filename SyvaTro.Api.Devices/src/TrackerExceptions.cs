/*
 * Exception types for tracker failures. Both accept an optional message and inner exception, and
 * TrackerNotFoundException can be caught as TrackerException.
 */
using System;

namespace SyvaTro.Api.Devices
{
    public class TrackerException : Exception
    {
        public TrackerException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class TrackerNotFoundException : TrackerException
    {
        public TrackerNotFoundException(string message = null, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}

/*
 * Exception type for the logging layer, carrying a message and optionally the underlying cause.
 */
using System;

namespace SyvaTro.Api.Devices.Logging.LogProviders
{
    public class LibLogException : Exception
    {
        public LibLogException(string message) : base(message)
        {
        }

        public LibLogException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

/*
 * Carries only a message for a Wi-Fi location permission problem. The private constructor handles
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class WifiLocationPermissionException : Exception
    {
        public WifiLocationPermissionException(string message) : base(message)
        {
        }

        private WifiLocationPermissionException(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
        }
    }
}

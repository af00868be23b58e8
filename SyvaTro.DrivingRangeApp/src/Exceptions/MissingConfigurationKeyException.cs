/*
 * Raised with a message when a required configuration key is missing. The private constructor
 * restores the exception from serialized data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class MissingConfigurationKeyException : Exception
    {
        public MissingConfigurationKeyException(string message) : base(message)
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private MissingConfigurationKeyException(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
        }
    }
}

/*
 * Raised with no message or data of its own when an active VPN is detected. The private
 * constructor supports deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class VpnActiveException : Exception
    {
        public VpnActiveException()
        {
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private VpnActiveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}

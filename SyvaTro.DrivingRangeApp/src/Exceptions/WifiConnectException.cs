/*
 * Reports a failed Wi-Fi connection and records whether the user cancelled it. That flag is
 * carried through serialization along with the base data.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace SyvaTro.DrivingRangeApp.Exceptions
{
    [Serializable]
    public sealed class WifiConnectException : Exception
    {
        public bool CancelledByUser { get; }

        /// <summary>
        /// By default the failure is treated as not cancelled by the user. The other constructor
        /// also keeps the inner exception.
        /// </summary>
        public WifiConnectException(string message, bool cancelledByUser = false) : base(message)
        {
            CancelledByUser = cancelledByUser;
        }

        public WifiConnectException(string message, bool cancelledByUser, Exception innerException) : base(message, innerException)
        {
            CancelledByUser = cancelledByUser;
        }

        /// <summary>
        /// Reads the cancel flag back under the key that GetObjectData writes.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        private WifiConnectException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            CancelledByUser = info.GetBoolean(nameof(CancelledByUser));
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(nameof(CancelledByUser), CancelledByUser);
            base.GetObjectData(info, context);
        }
    }
}

using System;

namespace SyvaTro
{
    /// <summary>
    /// Shifts timestamps by the message's FilteredOffset. Both methods reject messages whose mode
    /// is not Server.
    /// </summary>
    public static class NtpHelpers
    {
        /// <summary>
        /// Converts a remote timstamp into a local timestamp
        /// </summary>
        /// <param name="msg">the underlying Ntp message (Stratum 1 or 2)</param>
        /// <param name="remote">the remote offset</param>
        /// <returns></returns>
        public static DateTimeOffset ToLocalTime(this NtpMessage msg, DateTimeOffset remote)
        {
            if (msg.Mode != Mode.Server)
                throw new ArgumentException("Message does not represent a valid offset", nameof(msg));
            // Remote minus offset gives the local time, expressed in the machine's time zone.
            return (remote - msg.FilteredOffset).ToLocalTime();
        }

        /// <summary>
        /// Converts a local timestamp into its remote counterpart
        /// </summary>
        /// <param name="msg">the underlying Ntp message (Stratum 1 or 2)</param>
        /// <param name="local">local timestamp</param>
        /// <returns></returns>
        public static DateTimeOffset ToRemoteTime(this NtpMessage msg, DateTimeOffset local)
        {
            if (msg.Mode != Mode.Server)
                throw new ArgumentException("Message does not represent a valid offset", nameof(msg));
            // Local plus offset gives the remote time, returned as UTC.
            return (local + msg.FilteredOffset).ToUniversalTime();
        }
    }
}

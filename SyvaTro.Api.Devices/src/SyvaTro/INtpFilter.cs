using System;

namespace SyvaTro
{
    /// <summary>
    /// Turns one NTP reply into a smoothed clock offset.
    /// </summary>
    public interface INtpFilter
    {
        TimeSpan Filter(NtpMessage data);
    }
}

// Stands in for MvvmCross (not served here): one named log.
using System;

namespace MvvmCross.Logging
{
    public interface IMvxLog
    {
        /// <summary>
        /// The message is built only when the level is enabled; returns whether it was written.
        /// </summary>
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null);

        bool IsLogLevelEnabled(MvxLogLevel logLevel);
    }
}

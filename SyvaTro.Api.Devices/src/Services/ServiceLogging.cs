namespace SyvaTro.Api.Devices.Services
{
    /// <summary>
    /// Sends log messages through a service channel.
    /// </summary>
    public static class ServiceLogging
    {
        /// <summary>
        /// Any open channel can forward a log line. Once the channel is closed, SendMessage throws
        /// OperationCanceledException.
        /// </summary>
        public static void SendLogMessage(this ServiceMessageChannel channel, LogLevel level, string message)
        {
            channel.SendMessage(LogMessage.MessageType, new LogMessage
            {
                Level = level,
                Message = message,
            });
        }
    }
}

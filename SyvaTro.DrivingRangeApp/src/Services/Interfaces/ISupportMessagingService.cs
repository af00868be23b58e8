#nullable enable
using System.Threading.Tasks;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// Sends a support message from the user to the backend.
    /// </summary>
    public interface ISupportMessagingService
    {
        /// <summary>
        /// Uploads a support message.
        /// </summary>
        /// <param name="subject">The support message subject.</param>
        /// <param name="message">The support message.</param>
        /// <param name="fullNameFrom">The name of the user that is sending the message.</param>
        /// <param name="emailFrom">The email of the user that is sending the message. If null, the user id will be used instead.</param>
        /// <param name="userIdFrom">The user id of the user that is sending the message. This is only used if the email address isn't included.</param>
        /// <param name="extraSearchPath">The search path to use. This is only used by customization projects. All normal messages should be searching for the global feedback receiver email.</param>
        /// <returns>A response message.</returns>
        public Task<string> UploadSupportMessage(string subject, string message, string fullNameFrom, string? emailFrom, string userIdFrom, string extraSearchPath = "");
    }
}

/*
 * Holds a support message's subject and body, plus the sender's name, email address and user id,
 * all as plain strings.
 */
namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public class SupportMessageData
    {
        public string Subject { get; set; }
        public string Message { get; set; }
        public string FullNameFrom { get; set; }
        public string EmailFrom { get; set; }
        public string UserIdFrom { get; set; }
    }
}

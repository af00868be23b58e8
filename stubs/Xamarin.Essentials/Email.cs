// Stands in for Xamarin.Essentials Email: a console has no mail composer, so the composed message is
// shown on standard output for the user to send.
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.WriteLine($"To: {string.Join(", ", message.To ?? Enumerable.Empty<string>())}");
            Console.WriteLine($"Subject: {message.Subject}");
            foreach (var attachment in message.Attachments ?? Enumerable.Empty<EmailAttachment>())
            {
                Console.WriteLine($"Attachment: {attachment.FullPath}");
            }

            Console.WriteLine();
            Console.WriteLine(message.Body);
            return Task.CompletedTask;
        }
    }
}

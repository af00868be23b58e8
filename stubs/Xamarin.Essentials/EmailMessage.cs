// Stands in for Xamarin.Essentials EmailMessage: the message handed to the mail composer.
using System.Collections.Generic;

namespace Xamarin.Essentials
{
    public class EmailMessage
    {
        public List<string> To { get; set; } = new List<string>();

        public string Subject { get; set; }

        public string Body { get; set; }

        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }
}

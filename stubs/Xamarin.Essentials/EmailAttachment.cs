// Stands in for Xamarin.Essentials EmailAttachment: a file attached to an e-mail by its path.
namespace Xamarin.Essentials
{
    public class EmailAttachment
    {
        public EmailAttachment(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }
}

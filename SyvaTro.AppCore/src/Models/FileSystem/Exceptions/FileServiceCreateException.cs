/*
 * Exception for a failed create in the file service, carrying the affected path along with the
 * message.
 */
namespace SyvaTro.AppCore.Models.FileSystem.Exceptions
{
    public class FileServiceCreateException : FileServiceException
    {
        public string Path { get; set; }

        public FileServiceCreateException(string path, string message) : 
                base(message)
        {
            Path = path;
        }
    }
}

/*
 * Exception for a failed move in the file service. Besides the message it carries both the source
 * and destination paths, which stay settable afterwards.
 */
namespace SyvaTro.AppCore.Models.FileSystem.Exceptions
{
    public class FileServiceMoveException : FileServiceException
    {
        public string SourcePath { get; set; }

        public string DestinationPath { get; set; }

        public FileServiceMoveException(string sourcePath, string destinationPath, string message) : 
                base(message)
        {
            SourcePath = sourcePath;
            DestinationPath = destinationPath;
        }
    }
}

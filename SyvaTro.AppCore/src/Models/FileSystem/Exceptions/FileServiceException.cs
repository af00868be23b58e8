/*
 * Base exception type for file service errors, built from a message only.
 */
using System;

namespace SyvaTro.AppCore.Models.FileSystem.Exceptions
{
    public class FileServiceException : Exception
    {
        public FileServiceException(string message) : 
            base(message)
        {
        }
    }
}

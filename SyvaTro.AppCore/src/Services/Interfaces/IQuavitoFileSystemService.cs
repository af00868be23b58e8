using SyvaTro.AppCore.Models.FileSystem;

namespace SyvaTro.AppCore.Services.Interfaces
{
    /// <summary>
    /// Finds files by kind and path relative to the folder of that kind.
    /// </summary>
    public interface IQuavitoFileSystemService
    {
        bool FileExists(FileKind fileKind, string relativePath);

        string GetFullFilePath(FileKind fileKind, string relativePath);
    }
}

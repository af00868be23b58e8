namespace SyvaTro.AppCore.Models.FileSystem
{
    /// <summary>
    /// The kind of a file, which decides the folder it is kept in.
    /// </summary>
    public enum FileKind
    {
        UserCreatedFile
    }
}

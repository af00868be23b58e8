namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    /// <summary>
    /// Marks the sub-APIs that a client builds from its API root.
    /// </summary>
    public interface IApiBase
    {
    }
}

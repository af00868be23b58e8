namespace SyvaTro.Api.Range.Abstractions.Models.Metadata
{
    /// <summary>
    /// Course metadata kept in the cloud; no caller reads its content.
    /// </summary>
    public class CloudCourseMetadata
    {
    }
}

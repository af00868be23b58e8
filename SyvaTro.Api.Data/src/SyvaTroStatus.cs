/*
 * Adds no members; its contents are whatever ExtensibleData itself holds.
 */
namespace SyvaTro.Api.Data
{
    public class SyvaTroStatus : ExtensibleData
    {
    }
}

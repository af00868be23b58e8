/*
 * A memberless ExtensibleData subclass, giving the base a separate type name.
 */
namespace SyvaTro.Api.Data
{
    public class SyvaTroSetup : ExtensibleData
    {
    }
}

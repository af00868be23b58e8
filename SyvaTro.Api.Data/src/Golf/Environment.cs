/*
 * Declares a golf type that relies entirely on inherited ExtensibleData members.
 */
namespace SyvaTro.Api.Data.Golf
{
    public class Environment : ExtensibleData
    {
    }
}

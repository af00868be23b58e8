/*
 * Declares a class that adds no members to what ExtensibleData provides.
 */
namespace SyvaTro.Api.Data
{
    public class Client : ExtensibleData
    {
    }
}

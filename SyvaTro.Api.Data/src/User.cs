/*
 * Declares a class that only inherits ExtensibleData and defines nothing else.
 */
namespace SyvaTro.Api.Data
{
    public class User : ExtensibleData
    {
    }
}

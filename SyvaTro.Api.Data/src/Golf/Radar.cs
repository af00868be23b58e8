/*
 * Adds no fields or methods; all its behaviour comes from ExtensibleData.
 */
namespace SyvaTro.Api.Data.Golf
{
    public class Radar : ExtensibleData
    {
    }
}

/*
 * Declares a type with no members beyond those ExtensibleData supplies.
 */
namespace SyvaTro.Api.Data
{
    public class License : ExtensibleData
    {
    }
}

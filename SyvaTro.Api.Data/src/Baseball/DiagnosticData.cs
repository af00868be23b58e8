/*
 * Declares a type with no members of its own; everything comes from ExtensibleData.
 */
namespace SyvaTro.Api.Data.Baseball
{
    public class DiagnosticData : ExtensibleData
    {
    }
}

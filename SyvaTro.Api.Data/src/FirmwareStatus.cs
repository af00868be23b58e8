/*
 * An empty ExtensibleData subclass; any content it carries comes from the base class.
 */
namespace SyvaTro.Api.Data
{
    public class FirmwareStatus : ExtensibleData
    {
    }
}

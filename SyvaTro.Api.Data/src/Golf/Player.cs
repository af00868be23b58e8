/*
 * A memberless subclass of ExtensibleData, so it holds only what the base defines.
 */
namespace SyvaTro.Api.Data.Golf
{
    public class Player : ExtensibleData
    {
    }
}

/*
 * An empty subclass of ExtensibleData; all its members and behaviour are inherited.
 */
namespace SyvaTro.Api.Data.Baseball
{
    public class LevelingStatus : ExtensibleData
    {
    }
}

/*
 * One saved entity: its ID, a config var, its list of values and its parent ID.
 */
namespace IxtaNia.Api
{
    public class SaveGameEntity
    {
        public EntityID ID { get; set; }
        public NetVar Config { get; set; }
        public object[] Vars { get; set; }
        public EntityID Parent { get; set; }
    }
}

/*
 * A map object kind that adds no members to BaseMapObject.
 */
namespace TimeManagerEngine
{
    public class Gremlin : BaseMapObject
    {
    }
}

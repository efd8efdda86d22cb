/*
 * A building type with no behaviour beyond BaseBuilding.
 */
namespace TimeManagerEngine
{
    public class Castle : BaseBuilding
    {
    }
}

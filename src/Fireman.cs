/*
 * A unit type with no behaviour beyond Unit.
 */
namespace TimeManagerEngine
{
    public class Fireman : Unit
    {
    }
}

/*
 * A unit kind that adds nothing to Unit's walking and working.
 */
namespace TimeManagerEngine
{
    public class Humorist : Unit
    {
    }
}

/*
 * A global singleton that owns one wqWindowManager instance.
 */
namespace TimeManagerEngine
{
    public class wqSingleWindowManager : wqGlobalSingletonBehaviour<wqSingleWindowManager>
    {
        public wqWindowManager wndManager = new wqWindowManager();
    }
}

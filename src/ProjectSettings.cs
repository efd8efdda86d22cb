/*
 * A global singleton holding the trophies switch, which is on by default.
 */
namespace TimeManagerEngine
{
    public class ProjectSettings : wqGlobalSingletonBehaviour<ProjectSettings>
    {
        public bool isTrophiesEnabled = true;
    }
}

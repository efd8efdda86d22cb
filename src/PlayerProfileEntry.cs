using System;

namespace TimeManagerEngine
{
    /// <summary>
    /// A player profile; complexity 0 plays levels with no timer.
    /// </summary>
    [Serializable]
    public class PlayerProfileEntry
    {
        public int complexity;
    }
}

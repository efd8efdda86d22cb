/*
 * Counts each removed gremlin on the player and then raises gremlinAchievement for any listener.
 */
using System;

namespace TimeManagerEngine
{
    public class EnemyManager : wqLocalSingletonBehaviour<EnemyManager>
    {
        public event Action gremlinAchievement;

        public void OnGremlinRemoved()
        {
            Player.I.GremlinFullCount++;
            if (gremlinAchievement != null)
            {
                gremlinAchievement();
            }
        }
    }
}

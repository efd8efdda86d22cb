/*
 * A global singleton that holds one PlayerProfileData instance.
 */
namespace TimeManagerEngine
{
    public class PlayerProfile : wqGlobalSingletonBehaviour<PlayerProfile>
    {
        public PlayerProfileData data = new PlayerProfileData();
    }
}

/*
 * Returns the serialized waterlily sprite animation for waterlily objects and null for every other
 * object.
 */
namespace TimeManagerEngine
{
    public class AnimationsLibsManager : wqGlobalSingletonBehaviour<AnimationsLibsManager> {

#pragma warning disable 0108
        [UnityEngine.SerializeField]
        private tk2dSpriteAnimation waterlilySpriteAnimation;
#pragma warning restore 0108

        public tk2dSpriteAnimation GetSpriteAnimationForObj(BaseObject obj) {
            if (obj.IsWaterlily) { return waterlilySpriteAnimation; }
            return null;
        }
		
	}
}

using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// An effect that shows for its life time and then removes itself.
    /// </summary>
    public class EffectBase : MonoBehaviour
    {
        public float lifeTime = 1f;

        public void Play()
        {
            Destroy(gameObject, lifeTime);
        }
    }
}

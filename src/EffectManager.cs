using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Makes effects from their prefabs, one for each EffectType, indexed by its value.
    /// </summary>
    public class EffectManager : wqLocalSingletonBehaviour<EffectManager>
    {
        public EffectBase[] prefabs = new EffectBase[0];

        public EffectBase CreateEffect(EffectType type, Vector3 position, Transform parent = null, bool autoPlay = true)
        {
            EffectBase effect = ((GameObject)Instantiate(prefabs[(int)type].gameObject, position, Quaternion.identity)).GetComponent<EffectBase>();
            effect.transform.parent = parent;
            if (autoPlay)
            {
                effect.Play();
            }
            return effect;
        }
    }
}

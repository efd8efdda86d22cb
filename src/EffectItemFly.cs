/*
 * Moves a produced item in a straight line from start to end over flyTime seconds of game time. It
 * then raises OnFinishEffect and destroys its own object.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// A produced item flying from its building to where it lands.
    /// </summary>
    public class EffectItemFly : EffectBase
    {
        public float flyTime = 1f;

        public event Action OnFinishEffect;

        public void Play(Vector3 from, Vector3 to, ObjectType type)
        {
            StartCoroutine(Fly(from, to));
        }

        private IEnumerator Fly(Vector3 from, Vector3 to)
        {
            for (float passed = 0f; passed < flyTime; passed += AppTimer.I.gameDTime)
            {
                // Linear: halfway through flyTime the item is at the midpoint.
                transform.position = from + passed / flyTime * (to - from);
                yield return null;
            }
            // Snaps to the end, because the last frame's step can stop short of it.
            transform.position = to;
            if (OnFinishEffect != null)
            {
                OnFinishEffect();
            }
            Destroy(gameObject);
        }
    }
}

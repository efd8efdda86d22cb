/*
 * Receives animation events on the worker's animated object and forwards them to the Worker in
 * target, adding sounds for hammer and take events.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class WorkerAnimationEvents : MonoBehaviour
    {
        public Worker target;

        public void Spawn_PickEffect()
        {
            target.Spawn_PickEffect();
        }

        public void Spawn_HummerEffect()
        {
            target.Spawn_HummerEffect();
            AudioManager.I.PlaySound(AudioClipId.sound_worker_build);
        }

        public void Spawn_AxeEffect()
        {
            target.Spawn_AxeEffect();
        }

        public void Spawn_TakeEffect()
        {
            // Only plays a sound; no effect is spawned for the take animation.
            AudioManager.I.PlaySound(AudioClipId.sound_farming_resources); 
        }
    }
}

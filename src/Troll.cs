/*
 * Places an animated troll on its path point and keeps it idling: each finished clip schedules the
 * next one after a random delay, with a yawn every sixth time. PlayDeathAnim makes the troll
 * unclickable and cancels pending clips. DeInit unhooks the completion handler and, shortly after,
 * hides the sprite behind an effect.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
using System.Collections;


namespace TimeManagerEngine
{
    /// <summary>
    /// Троллл
    /// </summary>
    public class Troll : BaseMapObject
    {
        public tk2dSpriteAnimator animator;

        /// <summary>
        /// Counts completed clips from 0 to 5; at 5 the next clip is a yawn and the count restarts
        /// at 0.
        /// </summary>
        private int yawn_time;

        [SerializeField]
        private MeshRenderer render;

        readonly Vector3 spriteOffset = new Vector3(0, 0, -50);

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            transform.position = objectPathPoint.PointPosition + BaseMoveableObject.WorkersLayer + spriteOffset;

            // additionalInfo_2 picks the facing, 0 for left and 1 for right; any other value plays
            // no clip, and PlayNextClip then schedules nothing.
            if (additionalInfo_2 == 0)
            {
                animator.Play("Troll_stand_left");
            }
            else if (additionalInfo_2 == 1)
            {
                animator.Play("Troll_stand_right");
            }

            animator.AnimationCompleted += PlayNextClip;
        }

        private void PlayNextClip(tk2dSpriteAnimator _animator, tk2dSpriteAnimationClip _clip)
        {
            if (additionalInfo_2 == 0)
            {
                string animParam = yawn_time == 5 ? "Troll_yawn_left" : "Troll_stand_left";
                // Example: after five stand clips yawn_time is 5, so this schedules a yawn between
                // 3 and 8 seconds later.
                StartCoroutine(PlayAnimDelay(Random.Range(3f, 8f), animParam));
            }
            else if (additionalInfo_2 == 1)
            {
                string animParam = yawn_time == 5 ? "Troll_yawn_right" : "Troll_stand_right";
                StartCoroutine(PlayAnimDelay(Random.Range(3f, 8f), animParam));
            }
            yawn_time = yawn_time != 5 ? yawn_time + 1 : 0;
        }

        public void PlayDeathAnim()
        {
            GetComponent<Collider>().enabled = false;
            uiItem.enabled = false;
            // Also cancels any delayed clip already scheduled by PlayNextClip.
            StopAllCoroutines();
        }

        public override bool DeInit(bool destroy, float destroyDelay)
        {
            animator.AnimationCompleted -= PlayNextClip;
            StartCoroutine(DeathEffect(0.1f));
            return base.DeInit(destroy, destroyDelay);
        }

        IEnumerator DeathEffect(float delay)
        {
            yield return new WaitForSeconds(delay);
            wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_BuildingEnd, transform.position, null, true);
            render.enabled = false;
        }

        IEnumerator PlayAnimDelay(float delay, string clipName)
        {
            yield return new WaitForSeconds(delay);
            animator.Play(clipName);
        }
    }
}

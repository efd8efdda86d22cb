/*
 * Drives a multi-stage quest object: each stage shows its own sprite from the objects atlas, may
 * play a one-off sound and rebuilds the collider. Init fills the table that maps each type to its
 * sprite prefix, runs the base setup and enters stage1. SetState or SetNextState later move the
 * object between stages, and IsComplited reports whether the final stage for its type has been
 * reached. Two coroutines started by name fade the shine sprite up and down in turn.
 */
using System.Collections.Generic;
using UnityEngine;
using TimeManagerEngine;
using System.Collections;

namespace TimeManagerEngine
{

    public class QuestObject : BaseMapObject
    {
        /// <summary>
        /// The state.
        /// </summary>
        public enum State
        {
            /// <summary>
            /// Numbering starts at 1 so that (int)state equals the digit at the end of each stage
            /// sprite name.
            /// </summary>
            stage1 = 1,
            stage2,
            stage3,
            stage4,
        }

        public State state;

        public int treeNum;

        public GameObject bed;

        /// <summary>
        /// Maps each quest object type to its sprite name prefix; GetSpriteName and GetActString
        /// index it directly, so a type missing here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ObjectType, string> StageSprites = new Dictionary<ObjectType, string>();

        public tk2dSprite shinwSprite;

        /// <summary>
        /// Nine types count as finished at stage3, Obj_sfinks needs stage4, and every other type or
        /// state returns false.
        /// </summary>
        public bool IsComplited
        {
            get 
            {
                if ((ObjectType == ObjectType.Obj_airballoon_basket 
                    || ObjectType == ObjectType.Obj_airballoon
                    || ObjectType == ObjectType.Obj_head_sfinks
                    || ObjectType == ObjectType.Obj_Holding_device
                    || ObjectType == ObjectType.Obj_lapa_sfinks
                    || ObjectType == ObjectType.Obj_observatory
                    || ObjectType == ObjectType.Obj_ray_gun
                    || ObjectType == ObjectType.Obj_ship
                    || ObjectType == ObjectType.Obj_tower) && state == State.stage3)
                {
                    return true;
                }
                else if (ObjectType == ObjectType.Obj_sfinks && state == State.stage4)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override void Init(ObjectType objType)
        {
            // Filled per instance before base.Init; Dictionary.Add throws on a duplicate key, so
            // Init can run only once per instance.
            StageSprites.Add(ObjectType.Obj_airballoon_basket, "airballoon_basket_stage_");
            StageSprites.Add(ObjectType.Obj_airballoon, "airballoon_stage_");
            StageSprites.Add(ObjectType.Obj_head_sfinks, "head_sfinks_stage_");
            StageSprites.Add(ObjectType.Obj_Holding_device, "Holding_device_stage_");
            StageSprites.Add(ObjectType.Obj_lapa_sfinks, "lapa_sfinks_stage_");
            StageSprites.Add(ObjectType.Obj_observatory, "observatory_stage_");
            StageSprites.Add(ObjectType.Obj_ray_gun, "ray_gun_stage_");
            StageSprites.Add(ObjectType.Obj_sfinks, "sfinks_stage_");
            StageSprites.Add(ObjectType.Obj_ship, "ship_stage_");
            StageSprites.Add(ObjectType.Obj_tower, "tower_stage_");

            base.Init(objType);

            // Relies on the table filled above, which is why the entries are added first.
            SetState(State.stage1);
        }

        public void SetState(State newState)
        {
            state = newState;

            PlaySound(ObjectType, state);

            if (state == State.stage1)
            {
                // Each of the four stages sets its own stage sprite and full opacity.
                spriteObject.SetSprite(objectsAtlas, GetSpriteName(ObjectType, state));
                spriteObject.alpha = 1;
            }
            else if (state == State.stage2)
            {
                spriteObject.SetSprite(objectsAtlas, GetSpriteName(ObjectType, state));
                spriteObject.alpha = 1;
            }
            else if (state == State.stage3)
            {
                spriteObject.SetSprite(objectsAtlas, GetSpriteName(ObjectType, state));
                spriteObject.alpha = 1;
            }
            else if (state == State.stage4)
            {
                spriteObject.SetSprite(objectsAtlas, GetSpriteName(ObjectType, state));
                spriteObject.alpha = 1;
            }
            
            // Rebuilds the collider so it matches the newly set sprite.
            spriteObject.ForceCreateCollider();
        }

        public void SetNextState()
        {
            // Adds one to the enum value; for example, stage2 becomes stage3.
            SetState(state + 1);
        }

        private string GetSpriteName(ObjectType objType, State state)
        {
            // Example: Obj_ship at stage2 gives "ship_stage_2".
            return StageSprites[objType] + (int)state;
        }

        public string GetActString()
        {
            // Drops "stage_" from the prefix; for example, Obj_ship at stage2 gives "ship_2".
            return StageSprites[ObjectType].Replace("stage_", string.Empty) + (int)state;
        }

        /// <summary>
        /// Only some stages make a sound: stage3 for most types, stage2 and stage3 for
        /// Obj_head_sfinks and Obj_lapa_sfinks, and stage4 for Obj_sfinks, which is the stage where
        /// IsComplited turns true for it. Other states and types play nothing.
        /// </summary>
        private void PlaySound(ObjectType objType, State state)
        {
            switch (objType)
            {
                    case ObjectType.Obj_airballoon_basket:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_airballoon_basket_st_3,0);
                    }
                    break;
                case ObjectType.Obj_airballoon:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_airballoon_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_head_sfinks:
                    if (state == State.stage2)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_head_sfinks_st_2, 0);
                    }
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_head_sfinks_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_lapa_sfinks:
                    if (state == State.stage2)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_lapa_sfinks_st_2, 0);
                    }
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_lapa_sfinks_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_Holding_device:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_holding_device_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_observatory:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_observatory_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_ray_gun:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_ray_gun_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_sfinks:
                    if (state == State.stage4)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_sfinks_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_ship:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_ship_st_3, 0);
                    }
                    break;
                case ObjectType.Obj_tower:
                    if (state == State.stage3)
                    {
                        wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.quest_tower_st_3, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Raises shinwSprite alpha by 0.5 per second, waiting for the end of each frame, so a fade
        /// from 0 to 1 takes about 2 seconds; the last step can push alpha slightly past 1.
        /// </summary>
        private IEnumerator ShineUp()
        {
            while (true)
            {
                if (shinwSprite.alpha < 1)
                {
                    shinwSprite.alpha += 0.5f * Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                else
                {
                    // StopCoroutine by name reaches only coroutines started with the string
                    // overload; yield break then ends this one in any case.
                    StopCoroutine("ShineUp");
                    StartCoroutine("ShineDown");
                    yield break;
                }
            }
        }

        /// <summary>
        /// Mirror of ShineUp: lowers alpha at the same rate until it reaches 0 or below, then
        /// starts ShineUp, so the two keep alternating.
        /// </summary>
        private IEnumerator ShineDown()
        {
            while (true)
            {
                if (shinwSprite.alpha > 0)
                {
                    shinwSprite.alpha -= 0.5f * Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
                else
                {
                    StopCoroutine("ShineDown");
                    StartCoroutine("ShineUp");
                    yield break;
                }
            }
        }
    }
}

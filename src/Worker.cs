/*
 * Drives a worker unit's tools, carried bag and resource icon around its work cycle. When an
 * action starts, GetAnimationNameAndEnableObjects shows the tool for that action and picks the
 * animation clip. OnWorkComplete reads the reward, shows the icon and bag, and flags a trip home.
 * For chest products, the icon and bag appear only in RunToHouse. The Spawn_ methods place effects
 * at tool anchor points and are called from animation events.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    public class   Worker    :Unit
    {
               public GameObject        pick;
               public GameObject        hammer;
               public GameObject        axe;
               public GameObject        bag;
               public GameObject        kirka;
               public Transform         pickEffectTransform;
               public Transform         hummerEffectTransform;
               public Transform         axeEffectTransform;
               public tk2dBaseSprite    ico_res;
               /// <summary>
               /// Shared scratch position reused by the three Spawn_ methods, so each call
               /// overwrites it.
               /// </summary>
               Vector3            effectPos       = Vector3.zero;



               /// <summary>
               /// Every tool and the bag are registered in animationRelatedObjects, while only
               /// pick, hammer, axe, bag and the icon are hidden here.
               /// </summary>
               protected override void  Start()
        {
            base.Start();

            pick.SetActive          (false);
            hammer.SetActive        (false);
            axe.SetActive           (false);
            bag.SetActive           (false);
            ico_res.gameObject.SetActive(false);

            animationRelatedObjects.Add (pick);
            animationRelatedObjects.Add (hammer);
            animationRelatedObjects.Add (axe);
            animationRelatedObjects.Add (bag);
            animationRelatedObjects.Add (kirka);
        }

               public override void StartRunToWorkObject(BaseObject objTowork)
        {
            // Clears the carried-load visuals from any previous trip before heading to a new
            // target.
            ico_res.gameObject.SetActive(false);
            bag.SetActive(false);
            base.StartRunToWorkObject(objTowork);
        }

               protected override void  CallSoundAccordingToAnimation     (string animName)
        {
        }

               protected override void  OnWorkComplete                    ()
        {
            // The reward is computed before base.OnWorkComplete runs, so it reflects the current
            // action and target.
            ResourcesAmount amount = GameLogicManager.I.GetReward (currentAction, target);

            if (target.IsResource)
            {
                AudioManager.I.PlaySound (AudioClipId.sound_resources_picked);
            }

            if (amount.haveResources)
            {
                // Scans resource indexes 0 through Res_Gem inclusive and shows the first nonzero
                // one; for example, if amount[0] is 0 and amount[2] is 3, the sprite named after
                // ResourceType 2 in lower case is used.
                for (int i = 0; i <= (int)ResourceType.Res_Gem; i++)
                {
                    if (amount [i] != 0)
                    {
                        ico_res.SetSprite(((ResourceType)i).ToString().ToLower());
                        break;
                    }
                }

                // Chest products skip the visuals here; RunToHouse shows them once the chest is
                // emptied.
                if (!target.IsChestProduct)
                {
                    ico_res.gameObject.SetActive(true);
                    bag.SetActive(true);
                }

                needToReturnHomeAfterWork = true;
            }

            // Working on its own house also sends the worker home, even with no reward.
            if (objectHouse == target)
            {
                needToReturnHomeAfterWork = true;
            }

            base.OnWorkComplete();


            // Set again after the base call, so the bag is active once OnWorkComplete returns.
            if (amount.haveResources && !target.IsChestProduct)
            {
                bag.SetActive(true);
            }
        }

        protected override void RunToHouse()
        {
            base.RunToHouse();

            if (target.IsChestProduct)
            {
                (target as ChestProduct).SetState(ChestProduct.State.empty);
                ico_res.gameObject.SetActive(true);
                bag.SetActive(true);
            }
        }

               /// <summary>
               /// Unmatched actions, and obstacle types matching no keyword, leave the name null
               /// and fall through to the base implementation with the same arguments.
               /// </summary>
               protected override string  GetAnimationNameAndEnableObjects(ActionType action, string animName = null)
        {
                     string resultAnimationName = null;

            if (action == ActionType.Act_Obj_Build || action == ActionType.Act_Obj_Upgrade)
            {
                hammer.SetActive(true);
                resultAnimationName = "Hammer_2";
            }
            else
            if (action == ActionType.Act_Obst_Remove)
            {
                         // Keywords are tested in order on the lower-cased type name, so a name
                         // containing both "wood" and "stone" gets the axe.
                         string name = target.ObjectType.ToString().ToLower();

                if (name.Contains("wood"))
                {
                    axe.SetActive(true);
                    // The axe and kirka both use the "Hammer" clip; Spawn_PickEffect and
                    // Spawn_AxeEffect tell them apart by which object is active.
                    resultAnimationName = "Hammer";
                }
                else
                if (name.Contains("food"))
                {
                    pick.SetActive(true);
                    resultAnimationName = "Pick";
                }
                else
                if (name.Contains("stone") || name.Contains("gem"))
                {
                    kirka.SetActive(true);
                    resultAnimationName = "Hammer";
                }
                else
                if (name.Contains("swamp") || name.Contains("pit") || name.Contains("bridge"))
                {
                    hammer.SetActive(true);
                    resultAnimationName = "Hammer_2";
                }
            }
            else
            if (action == ActionType.Act_Obj_Work)
            {
                resultAnimationName = "take";
                bag.SetActive       (true);
            }
                else
            if (action == ActionType.Acr_Obj_Enable)
            {
                hammer.SetActive(true);
                resultAnimationName = "Hammer_2";
            }

            if (string.IsNullOrEmpty(resultAnimationName))
            {
                resultAnimationName = base.GetAnimationNameAndEnableObjects(action, animName);
            }

            return resultAnimationName;
        }

               public void             Spawn_PickEffect          ()
        {
            // Returns early unless kirka is shown, so this event does nothing during other actions
            // that share the clip.
            if (!kirka.activeSelf)
            {
                return;
            }

            AudioManager.I.PlaySound        (AudioClipId.sound_worker_mine);

            effectPos   = pickEffectTransform.position;
            // Subtracting 20 from z moves the effect 20 units closer along the z axis than the
            // anchor; for example, an anchor at z 5 gives an effect at z -15.
            effectPos.z -= 20f;

            EffectManager.I.CreateEffect(EffectType.kEffect_StoneDestruction, effectPos);
        }

               public void             Spawn_HummerEffect        ()
        {
            // Unlike the other two, this spawns without checking which tool is active.
            effectPos   = hummerEffectTransform.position;
            effectPos.z -= 20f;

            EffectManager.I.CreateEffect(EffectType.kEffect_WorkSpark, effectPos);
        }

               public void             Spawn_AxeEffect           ()
        {
            // Returns early unless the axe is shown, since kirka work plays the same "Hammer"
            // clip.
            if (!axe.activeSelf)
            {
                return;
            }

            AudioManager.I.PlaySound        (AudioClipId.sound_worker_cut);

            effectPos   = axeEffectTransform.position;
            effectPos.z -= 20f;

            EffectManager.I.CreateEffect(EffectType.kEffect_WoodDestruction, effectPos);
        }
    }
}

/*
 * Shows a tunnel blockage in three stages, facing left or right, and moves objects through it once
 * it is open. Init starts the tunnel at stage1, or directly at stage3 when additionalInfo_1 is
 * nonzero. Stage3 is the active stage, in which HandleMoveableObjectEnteredOtherPortal moves an
 * object to this building's fake work point. FindOtherPortal pairs instances through a static
 * waiting list, while SetState changes only this instance's own stage and sprite.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{

    /// <summary>
    /// Тунельный завал — Пропускает сквозь себя
    /// любой объект. При запуске сразу перемещает его
    /// в другой виходной портал.
    /// </summary>
    public class TunnelCrash : BaseBuilding
    {
        #region Static portals
        /// <summary>
        /// Static to TunnelCrash, so it is separate from Subway's list; it holds the instances
        /// still waiting for a partner.
        /// </summary>
        private static List<TunnelCrash> portalsHaventOtherPortal = null;
        #endregion //[Static portals]

        public enum State
        {
            stage1 = 0,
            stage2,
            stage3
        }

        public bool isActivated
        {
            get
            {
                if (currentState == State.stage3)
                    return true;
                else
                    return false;

            }
        }

        public State CurrentState { get { return currentState; } }

        private State currentState;

        private TunnelCrash otherPortal;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);

            // 0 means the tunnel starts closed; any other value starts it open.
            if (additionalInfo_1 == 0)
            {
                SetState(State.stage1, true);
            }
            else
            {
                SetState(State.stage3, true);
            }
        }

        public void SetState(State state, bool isRetranslateState)
        {
            currentState = state;

            switch (state)
            {
                case State.stage1:
                    // additionalInfo_2 0 picks the left sprites; any other value picks the right
                    // ones.
                    if (additionalInfo_2 == 0)
                    {
                        spriteObject.SetSprite(objectsAtlas, "tunnel_crash_left_stage_1");
                    }
                    else
                    {
                        spriteObject.SetSprite(objectsAtlas, "tunnel_crash_right_stage_1");
                    }

                    break;
                case State.stage2:
                    if (additionalInfo_2 == 0)
                    {
                        spriteObject.SetSprite(objectsAtlas, "tunnel_crash_left_stage_2");
                    }
                    else
                    {
                        spriteObject.SetSprite(objectsAtlas, "tunnel_crash_right_stage_2");
                    }
                    break;
                case State.stage3:
                    // The explosion sound plays every time stage3 is set, including from Init when
                    // the tunnel starts open.
                    wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_tunnel_explosion, 0);
                    if (additionalInfo_2 == 0)
                    {
                        spriteObject.SetSprite(objectsAtlas, "tunnel_crash_left_stage_3");
                    }
                    else
                    {
                        spriteObject.SetSprite(objectsAtlas, "tunnel_crash_right_stage_3");
                    }
                    break;
                default:
                    break;
            }

            spriteObject.ForceCreateCollider();
        }

        private void FindOtherPortal()
        {
            if (portalsHaventOtherPortal != null)
            {
                // The first waiting instance becomes the partner and both sides point at each
                // other, and the list is dropped once it is empty; otherwise this instance is
                // added to wait.
                if ((otherPortal = portalsHaventOtherPortal[0]) != null)
                {
                    otherPortal.otherPortal = this;
                    portalsHaventOtherPortal.Remove(otherPortal);
                    if (portalsHaventOtherPortal.Count == 0)
                        portalsHaventOtherPortal = null;
                    return;
                }

            }

            if (portalsHaventOtherPortal == null)
            {
                portalsHaventOtherPortal = new List<TunnelCrash>();
            }

            portalsHaventOtherPortal.Add(this);
        }

        public void HandleMoveableObjectEnteredOtherPortal(BaseMoveableObject obj)
        {
            if (!isActivated)
                return;

            // Only x and y change, and z stays so the object keeps its depth; no sound plays here.
            obj.transform.position = new Vector3(fakeWorkPoint.visualPoint.position.x, fakeWorkPoint.visualPoint.position.y, obj.transform.position.z);
        }

        private void CreateUnitTeleportedEffect()
        {
            // Places a kEffect_FarmGrow effect at the building, 20 units lower on z, and keeps it
            // in the inherited effect field.
            effectPos = transform.position;
            effectPos.z -= 20;
            effect = wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_FarmGrow, effectPos, null, true);
        }
    }
}

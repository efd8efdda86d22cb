/*
 * Pairs portal buildings two at a time and keeps each pair on the same stage. Init links the new
 * portal to a partner through a static waiting list and sets stage1, which SetState passes on to
 * the partner. Reaching stage3 activates the portal. Only then does
 * HandleMoveableObjectEnteredOtherPortal play the launch sound and move an object to this portal's
 * fake work point.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;

namespace TimeManagerEngine
{

    /// <summary>
    /// Портальное устройство — Пропускает сквозь себя
    /// любой объект. При запуске сразу перемещает его
    /// в другой виходной портал.
    /// </summary>
    public class Subway : BaseBuilding
    {
        #region Static portals
        /// <summary>
        /// Shared by all Subway instances and holds the portals still waiting for a partner.
        /// Pairing follows Init order: the first portal waits, the second pairs with it, the third
        /// waits, and so on.
        /// </summary>
        private static List<Subway> portalsHaventOtherPortal = null;
        #endregion [Static portals]

        public enum State
        {
            stage1 = 0,
            stage2 = 1,
            stage3 = 2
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

        private Subway otherPortal;

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            if (otherPortal == null)
                FindOtherPortal();

            // Passing true also resets an already paired partner to stage1.
            SetState(State.stage1, true);
        }

        public void SetState(State state, bool isRetranslateState)
        {
            currentState = state;

            string str = "subway_";
            if (additionalInfo_1 == 1)
                str += "vertical_";
            else
                str += "horizontal_";

            if (additionalInfo_2 == 1)
                str += "right_";
            else
                str += "left_";

            // The sprite name combines orientation, side and stage; for example, additionalInfo_1
            // 1, additionalInfo_2 0 and stage2 give "subway_vertical_left_stage_2".
            switch (state)
            {
                case State.stage1:
                    spriteObject.SetSprite(objectsAtlas, str + "stage_1");
                    // The partner is called with false so that it does not call back, which would
                    // otherwise recurse without end.
                    if (isRetranslateState && otherPortal != null)
                        otherPortal.SetState(State.stage1, false);
                    break;
                case State.stage2:
                    spriteObject.SetSprite(objectsAtlas, str + "stage_2");
                    if (isRetranslateState && otherPortal != null)
                        otherPortal.SetState(State.stage2, false);
                    break;
                case State.stage3:
                    spriteObject.SetSprite(objectsAtlas, str + "stage_3");
                    if (isRetranslateState && otherPortal != null)
                        otherPortal.SetState(State.stage3, false);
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
                // Takes the longest-waiting portal, links both sides to each other and drops the
                // list once it is empty.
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
                portalsHaventOtherPortal = new List<Subway>();
            }

            portalsHaventOtherPortal.Add(this);
        }

        public void HandleMoveableObjectEnteredOtherPortal(BaseMoveableObject obj)
        {
            if (!isActivated)
                return;

            wqGlobalSingletonBehaviour<AudioManager>.I.PlaySound(AudioClipId.sound_launch_metro, 0);
            // Keeps the object's own z so that its depth layer stays the same.
            obj.transform.position = new Vector3(fakeWorkPoint.visualPoint.position.x, fakeWorkPoint.visualPoint.position.y, obj.transform.position.z);
        }

        private void CreateUnitTeleportedEffect()
        {
            // Places the effect at the building, 20 units lower on z.
            effectPos = transform.position;
            effectPos.z -= 20;
            effect = wqLocalSingletonBehaviour<EffectManager>.I.CreateEffect(EffectType.kEffect_FarmGrow, effectPos, null, true);
        }
    }
}

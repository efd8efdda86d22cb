/*
 * Takes a unit through one errand. StartRunToWorkObject marks it busy, claims a free work point
 * and walks it to the target, calling the target's WorkerArrived on arrival; StartWork then plays
 * the animation for the action. FinishWork frees the point, reports to ActionsQueueManager and
 * then either walks the unit home or puts it there at once. ComeHome is the only place that marks
 * the unit free again and restores the count that House.SendWorker took away.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// A unit of a house: sent to a map object, it walks there, works while the object's work
    /// runs, then goes home, where it is free again.
    /// </summary>
    public class Unit : BaseMoveableObject
    {
        public Animator animator;

        public House objectHouse;

        public ActionType currentAction;

        protected BaseObject target;

        protected bool needToReturnHomeAfterWork;

        protected List<GameObject> animationRelatedObjects = new List<GameObject>();

        private bool atHome = true;

        private Vector3 homeLocalPosition;

        private WorkPoint workPoint;

        public bool IsFree { get { return atHome; } }

        protected virtual void Start()
        {
            // Saved at Start so that ComeHome can put the unit back on its spot in the house.
            homeLocalPosition = transform.localPosition;
        }

        public virtual void StartRunToWorkObject(BaseObject objTowork)
        {
            target = objTowork;
            atHome = false;
            // Takes the first free work point. When none is free, the unit heads for the target's
            // path point raised by WorkersLayer and holds no point.
            workPoint = (target as BaseMapObject).workPoints.FirstOrDefault(p => p.IsFree);
            Vector3 place = target.ObjectPathPoint.PointPosition + WorkersLayer;
            if (workPoint != null)
            {
                // Holding the point keeps other units from taking it until OnWorkComplete clears
                // holder.
                workPoint.holder = this;
                place = workPoint.visualPoint.position;
            }
            animator.Play("walk");
            Walk(wqLocalSingletonBehaviour<ObjectsManager>.I.FindPath(objectHouse.ObjectPathPoint, target.ObjectPathPoint), place,
                () => (target as BaseMapObject).WorkerArrived(this, currentAction));
        }

        public void StartWork()
        {
            string animName = GetAnimationNameAndEnableObjects(currentAction);
            CallSoundAccordingToAnimation(animName);
            animator.Play(animName);
        }

        public void FinishWork()
        {
            OnWorkComplete();
        }

        protected virtual void OnWorkComplete()
        {
            animationRelatedObjects.ForEach(o => o.SetActive(false));
            if (workPoint != null)
            {
                workPoint.holder = null;
            }
            wqLocalSingletonBehaviour<ActionsQueueManager>.I.WorkerFinishedWork(this, currentAction, target);
            // Only when the flag is set does the unit walk back; otherwise it appears at home at
            // once. The flag is cleared first so the next errand starts without it.
            if (needToReturnHomeAfterWork)
            {
                needToReturnHomeAfterWork = false;
                RunToHouse();
            }
            else
            {
                ComeHome();
            }
        }

        protected virtual void RunToHouse()
        {
            animator.Play("walk");
            Walk(wqLocalSingletonBehaviour<ObjectsManager>.I.FindPath(target.ObjectPathPoint, objectHouse.ObjectPathPoint),
                objectHouse.ObjectPathPoint.PointPosition + WorkersLayer, ComeHome);
        }

        private void ComeHome()
        {
            transform.localPosition = homeLocalPosition;
            animator.Play("idle");
            atHome = true;
            Player.I.ResourcesHave[objectHouse.workerType]++;
        }

        protected virtual void CallSoundAccordingToAnimation(string animName)
        {
        }

        protected virtual string GetAnimationNameAndEnableObjects(ActionType action, string animName = null)
        {
            return animName ?? "work";
        }
    }
}

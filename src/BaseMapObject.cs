/*
 * Runs the work cycle of a clickable map object. Init hooks its click item to
 * GameLogicManager.OnObjectClick. WorkerArrived counts units and reports each one to
 * ActionsQueueManager, and the arrival that reaches neededWorkers starts the Work coroutine. Work
 * gets its time from GameLogicManager and advances in game time scaled by the work-speed boost. It
 * then resets the counters and calls OnWorkComplete. neededWorkers must be set before workers
 * arrive, since a value of zero never counts as all arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// A map object that workers come to: it counts them as they arrive and, once all are there,
    /// runs the work for its time and hands the result to GameLogicManager.
    /// </summary>
    public class BaseMapObject : BaseObject
    {
        [SerializeField]
        protected tk2dSprite spriteObject;

        [SerializeField]
        protected tk2dSpriteCollectionData objectsAtlas;

        [SerializeField]
        protected int additionalInfo_1;

        [SerializeField]
        protected int additionalInfo_2;

        public List<WorkPoint> workPoints = new List<WorkPoint>();

        [SerializeField]
        protected Vector3 spawnPoint;

        [SerializeField]
        protected tk2dUIItem uiItem;

        public WorkPanel workPanel;

        /// <summary>
        /// Set before workers come; Work resets it to 0.
        /// </summary>
        public int neededWorkers;

        private List<Unit> arrivedWorkers = new List<Unit>();

        /// <summary>
        /// With neededWorkers at 0 this is false, so arrivals alone never start work.
        /// </summary>
        public bool IsAllWorkersArrived { get { return neededWorkers > 0 && arrivedWorkers.Count >= neededWorkers; } }

        public override void Init(ObjectType objType)
        {
            base.Init(objType);
            uiItem.OnClick += OnClick;
            if (IsWaterlily)
            {
                // Waterlilies also take their sprite animation library from AnimationsLibsManager.
                GetComponent<tk2dSpriteAnimator>().Library = AnimationsLibsManager.I.GetSpriteAnimationForObj(this);
            }
        }

        /// <summary>
        /// An object taken off the map takes no more clicks.
        /// </summary>
        public override bool DeInit(bool destroy = false, float destroyDelay = 0)
        {
            uiItem.OnClick -= OnClick;
            return base.DeInit(destroy, destroyDelay);
        }

        private void OnClick()
        {
            wqLocalSingletonBehaviour<GameLogicManager>.I.OnObjectClick(this);
        }

        public void WorkerArrived(Unit worker, ActionType action)
        {
            // Added before the check, so the arrival that reaches neededWorkers is the one that
            // starts the work.
            arrivedWorkers.Add(worker);
            wqLocalSingletonBehaviour<ActionsQueueManager>.I.WorkerArrived(worker, action, this);
            if (IsAllWorkersArrived)
            {
                StartCoroutine(Work(action));
            }
        }

        private IEnumerator Work(ActionType action)
        {
            // A copy, because arrivedWorkers is cleared before these workers get FinishWork.
            List<Unit> workers = new List<Unit>(arrivedWorkers);
            GameLogicManager logic = wqLocalSingletonBehaviour<GameLogicManager>.I;
            logic.OnWorkStart(action, this, workers);
            workers.ForEach(w => w.StartWork());

            float workTime = logic.GetWorkTime(action, this);
            if (workPanel != null)
            {
                workPanel.gameObject.SetActive(true);
            }
            // Each frame adds gameDTime times WorkSpeedCoeff. While the work-speed boost works the
            // coefficient is 2, so a 10-second job takes about 5 seconds of game time.
            for (float passed = 0f; passed < workTime; passed += AppTimer.I.gameDTime * wqLocalSingletonBehaviour<BoostsManager>.I.WorkSpeedCoeff)
            {
                if (workPanel != null)
                {
                    workPanel.UpdateTimer(TimeSpan.FromSeconds(workTime - passed));
                    workPanel.UpdateFill(workTime, passed);
                }
                yield return null;
            }
            if (workPanel != null)
            {
                workPanel.gameObject.SetActive(false);
            }

            // The counters are reset before FinishWork and OnWorkComplete run.
            arrivedWorkers.Clear();
            neededWorkers = 0;
            workers.ForEach(w => w.FinishWork());
            logic.OnWorkComplete(action, this);
        }
    }
}

/*
 * Queues player-ordered actions on map objects and dispatches workers to them. AddAction charges
 * the cost except workers and places a checkmark over the target. Each frame, Update sends free
 * workers from the nearest houses until an action has its full crew. The first dispatch moves the
 * action into actionsInProgress. WorkerArrived removes the checkmark once the crew is there,
 * WorkerFinishedWork closes the action when its last worker finishes, and RemoveAction cancels
 * only actions no worker has started.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

namespace TimeManagerEngine {
    public class ActionsQueueManager : wqLocalSingletonBehaviour<ActionsQueueManager> {

        [Serializable]
        public class Action {
            public ResourcesAmount cost;
            public ResourcesAmount reward;
            public BaseObject target;
            public ActionType action;
            public GameObject gui_checkmark;
            public GameObject gui_circle;
            public List<Unit> usedWorkers = new List<Unit>();
            public ResourcesAmount usedWorkesCountByType = new ResourcesAmount();
        }

        public List<Action> actionsQueue = new List<Action>();
        public List<Action> actionsInProgress = new List<Action>();

        public const int MaxActionsInQueue = 10;

        public GameObject prefab_checkmark;
        public GameObject prefab_circle;

        public void AddAction(ActionType actType, BaseObject target) {
            // One action per target, queued or in progress, and at most MaxActionsInQueue queued;
            // a rejected call charges nothing.
            if (actionsQueue.Any(a => a.target == target) ||
                actionsInProgress.Any(a => a.target == target) ||
                actionsQueue.Count >= MaxActionsInQueue)
                return;

            Action newAction = new Action();
            newAction.cost = wqLocalSingletonBehaviour<GameLogicManager>.I.GetResourcesAmountForAction(actType, target);
            newAction.reward = wqLocalSingletonBehaviour<GameLogicManager>.I.GetReward(actType, target);
            // Halls earn no reward and are charged without a map object argument.
            if (target.IsHall) { newAction.reward = new ResourcesAmount(); }
            newAction.target = target;
            newAction.action = actType;
            newAction.gui_checkmark = Instantiate(prefab_checkmark);
            newAction.gui_checkmark.transform.parent = target.transform;
            if (target.IsGremlin) {
                // Larger targets get a raised checkmark; others get it just in front, at z -1.
                newAction.gui_checkmark.transform.localPosition = (new Vector3(0, 14.1f, -23.8f));
            } else if (target.IsSleepyhead) {
                newAction.gui_checkmark.transform.localPosition = (new Vector3(0, 70f, -150f));
            } else if (target.IsCastle) {
                newAction.gui_checkmark.transform.localPosition = (new Vector3(0, 128f, -300f));
            } else {
                newAction.gui_checkmark.transform.localPosition = (new Vector3(0, 0, -1));
            }

            // Charged with worker counts reset, so workers are committed only when Update
            // dispatches them.
            Player.I.DecreaseResources(new ResourcesAmount(newAction.cost).ResetWorkers(), target.IsHall ? null : target as BaseMapObject);
            if (target is BaseMapObject) {
                (target as BaseMapObject).currentAction_passive = actType;
            }

            actionsQueue.Add(newAction);
        }

        public void RemoveAction(ActionType actType, BaseObject target) {
            
            Action action = actionsQueue.FirstOrDefault(a => a.action == actType && a.target == target);
            Action actionInProgress = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);

            // Refused once any worker is dispatched; otherwise the worker-less cost is refunded
            // and the target's pending state cleared.
            if (action != null && (actionInProgress == null)) {
                actionsQueue.Remove(action);
                Player.Instance.AddResources(new ResourcesAmount(action.cost).ResetWorkers());
                if (action.gui_checkmark != null) {
                    Destroy(action.gui_checkmark);
                }
                action.target.currentAction_passive = ActionType.Act_None;
                if (action.target is BaseMapObject) {
                    (action.target as BaseMapObject).neededWorkers = 0;
                }
            }
        }

        void Update() {
            if (actionsQueue.Count == 0)
                return;

            ResourcesAmount resourcesSurplus = new ResourcesAmount(Player.I.ResourcesHave);
            // The scan stops once the snapshot reports no workers; an action lacking enough
            // workers is skipped without blocking later ones.
            for (int i = 0; i < actionsQueue.Count && resourcesSurplus.haveWorkers; ++i) {
                Action curAction = actionsQueue[i];
                if (!resourcesSurplus.IsEnoughWorkers(curAction.cost)) {
                    continue;
                }
                if (curAction.target is BaseMapObject) { (curAction.target as BaseMapObject).neededWorkers = curAction.cost.worker + curAction.cost.fireman + curAction.cost.wizard + curAction.cost.humorist; }

                Dictionary<House, PathInfo> housesWithPathes = new Dictionary<House, PathInfo>();
                var housesWithPathesList = wqLocalSingletonBehaviour<ObjectsManager>.I.GetPathesToPerformAction(curAction.target, curAction.cost.WorkersTypes);
                // Pairs are inverted into a house-keyed map and sorted by path length, so houses
                // at lengths 12 and 5 send workers in the order 5, 12.
                housesWithPathesList.Do(a => housesWithPathes.Add(a.Value, a.Key));
                List<House> housesSorted = housesWithPathes.Keys.SortBy(
                    (a, b) => { return housesWithPathes[a].length < housesWithPathes[b].length; }).ToList();

                foreach (House h in housesSorted) {
                    // A house sends workers of its own type until it has none free or that type's
                    // count reaches the cost.
                    while (h.haveFreeWorkers && curAction.usedWorkesCountByType[h.workerType] < curAction.cost[h.workerType]) {
                        if (h.workerType == ResourceType.Res_Humorist) { AudioManager.I.PlaySound(AudioClipId.sound_humorist_start_walk); }
                        curAction.usedWorkers.Add(h.SendWorker(curAction.target, curAction.action));
                        curAction.usedWorkesCountByType[h.workerType]++;
                        if (actionsInProgress.FirstOrDefault(a => a == curAction) == null) {
                            actionsInProgress.Add(curAction);
                            curAction.gui_circle = Instantiate(prefab_circle);
                            curAction.gui_circle.transform.parent = curAction.target.transform;
                            curAction.gui_circle.transform.localPosition = new Vector3(0, 0, -0.5f);
                            // The circle is positioned relative to the target and then reparented
                            // to the checkmark; the Transform.parent setter keeps its world
                            // position.
                            curAction.gui_circle.transform.parent = curAction.gui_checkmark.transform;
                            if (curAction.target is Castle || curAction.target is Gremlin || curAction.target.ObjectType == ObjectType.Obst_Slepyhead || curAction.target.ObjectType == ObjectType.Obst_Slepyhead2) {
                                curAction.gui_circle.transform.localPosition = new Vector3(0, 0, 1);
                            }
                        }
                    }
                    // A fully staffed action leaves the queue; --i keeps the index on the next
                    // entry, and break stops visiting houses.
                    if (curAction.usedWorkesCountByType.IsEnoughWorkers(curAction.cost)) {
                        actionsQueue.Remove(curAction);
                        --i;
                        break;
                    }
                }
            }
        }

        public void WorkerFinishedWork(Unit worker, ActionType actType, BaseObject target) {
            Action action = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);

            if (action == null)
                return;

            action.usedWorkers.Remove(worker);
            // The action closes only when its last dispatched worker reports finished.
            if (action.usedWorkers.Count == 0) {
                if (target is BaseMapObject) {
                    (target as BaseMapObject).currentAction_passive = ActionType.Act_None;
                }
                actionsInProgress.Remove(action);
                if (action.gui_checkmark != null) {
                    Destroy(action.gui_checkmark);
                }
            }
        }

        public void WorkerArrived(Unit worker, ActionType actType, BaseObject target) {
            Action action = actionsInProgress.FirstOrDefault(a => a.action == actType && a.target == target);

            if (action == null)
                return;

            if (action.gui_checkmark != null) {

                if (target is BaseMapObject) {
                    // Map objects keep the checkmark until all workers arrive; other targets drop
                    // it at the first arrival.
                    if ((target as BaseMapObject).IsAllWorkersArrived) {
                        Destroy(action.gui_checkmark);
                    }
                } else {
                    Destroy(action.gui_checkmark);
                }
            }
        }
    }
}

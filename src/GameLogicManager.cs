/*
 * Applies the game's rules between clicks, the action queue and finished work. OnObjectClick picks
 * the object's action through GetAvailableAction, checks its price and queues it. When the work
 * ends, BaseMapObject calls OnWorkComplete, which pays the reward and acts on the target.
 * Depending on the action, it removes, replaces, enables or frees the target, then reports
 * progress to TaskManager. Start registers the scene's objects and subscribes OnLevelEnd, which
 * stops the level and keeps the best stars. Replace builds the new object from ObjectsManager's
 * prefab and carries over units and products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// The game's rules: which action an object offers, what it costs and gives, and what the end
    /// of the work on an object does. It also starts and ends the level.
    /// </summary>
    public class GameLogicManager : wqLocalSingletonBehaviour<GameLogicManager>
    {
        public event Action<BaseObject> event_afterObjectCreated;

        public event Action<BaseObject> event_beforeObjectDestroyed;

        /// <summary>
        /// Start runs after every Awake, so the other managers are ready. Production buildings
        /// present at level start get their product event here; later ones get it in Replace.
        /// </summary>
        void Start()
        {
            wqLocalSingletonBehaviour<ObjectsManager>.I.RegisterSceneObjects();
            wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.OfType<ProductionBuilding>().ToList().ForEach(JoinProduction);
            wqLocalSingletonBehaviour<TaskManager>.I.event_tasksCompleted += OnLevelEnd;
            // Marks the level as running; Program polls this flag to see the level end.
            wqLocalSingletonBehaviour<TimerPanel>.I._levelstart = true;
            AudioManager.I.PlayPackMusic();
        }

        private void OnLevelEnd()
        {
            TimerPanel.I._levelstart = false;
            Player player = Player.I;
            // Levels are numbered from 1; their stars are kept from index 0.
            int index = player.CurrentLevel - 1;
            // Keeps the best result: 2 stars now against a stored 3 leaves 3.
            player.levelStars[index] = Mathf.Max(player.levelStars[index], player.currStarsAmount);
            player.Save();
            if (wqGlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled)
            {
                AchievementManager.I.Handleevent_SaveLevelStars();
            }
        }

        /// <summary>
        /// A click on a map object cancels the order queued on it, or else queues its available
        /// action when the player can pay for it.
        /// </summary>
        public void OnObjectClick(BaseObject obj)
        {
            ActionsQueueManager queue = wqLocalSingletonBehaviour<ActionsQueueManager>.I;
            // An object with a pending order takes the click as a cancel rather than as a new
            // order.
            if (obj.currentAction_passive != ActionType.Act_None)
            {
                queue.RemoveAction(obj.currentAction_passive, obj);
                return;
            }
            ActionType action = GetAvailableAction(obj, false);
            if (action != ActionType.Act_None && CheckIfActionCanBeDone(action, obj))
            {
                queue.AddAction(action, obj);
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins. A building place builds and a building
        /// with a next level upgrades. A production building works only if some house has humorist
        /// workers. Objects still to enable come next, and removable objects last.
        /// </summary>
        public ActionType GetAvailableAction(BaseObject obj, bool passive)
        {
            if (obj is BuildingArea)
            {
                return ActionType.Act_Obj_Build;
            }
            // A House01 with a House02 type in the enum upgrades; a building at its top level
            // falls through to the later checks.
            if (obj is BaseBuilding && NextLevel(obj.ObjectType) != ObjectType.Obj_None)
            {
                return ActionType.Act_Obj_Upgrade;
            }
            if (obj is ProductionBuilding)
            {
                return wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.OfType<House>().Any(h => h.workerType == ResourceType.Res_Humorist)
                    ? ActionType.Act_Obj_Work : ActionType.Act_None;
            }
            if (IsToEnable(obj))
            {
                return ActionType.Acr_Obj_Enable;
            }
            // An empty chest matches nothing here and offers no action.
            if (obj is Obstacle || obj is Troll || obj is Sleepyhead || obj is Gremlin
                || (obj is ChestProduct && (obj as ChestProduct).state == ChestProduct.State.open))
            {
                return ActionType.Act_Obst_Remove;
            }
            return ActionType.Act_None;
        }

        /// <summary>
        /// A landmark not yet restored, a portal below stage 3 or an unfinished quest object.
        /// </summary>
        private static bool IsToEnable(BaseObject obj)
        {
            return (obj is Statue && !(obj as Statue).isRestore)
                || (obj is Tower && !(obj as Tower).isRestore)
                || (obj is Wharf && !(obj as Wharf).isRestore)
                || (obj is Stoneheadge && !(obj as Stoneheadge).isRestore)
                || (obj is WaterColumn && (obj as WaterColumn).isDestroyed)
                || (obj is Subway && !(obj as Subway).isActivated)
                || (obj is TunnelCrash && !(obj as TunnelCrash).isActivated)
                || (obj is QuestObject && !(obj as QuestObject).IsComplited);
        }

        /// <summary>
        /// The next level of a building type, such as Obj_Mill02 for Obj_Mill01, or Obj_None.
        /// </summary>
        private static ObjectType NextLevel(ObjectType type)
        {
            string name = type.ToString();
            ObjectType next;
            int level;
            // Example: Obj_Mill01 ends in 01, so the candidate is Obj_Mill02. If that name is not
            // in the enum, or the name does not end in two digits, the result is Obj_None.
            if (int.TryParse(name.Substring(name.Length - 2), out level)
                && Enum.TryParse(name.Substring(0, name.Length - 2) + (level + 1).ToString("D2"), out next))
            {
                return next;
            }
            return ObjectType.Obj_None;
        }

        /// <summary>
        /// The player's resources cover the cost; workers are claimed later, as houses send them.
        /// </summary>
        public bool CheckIfActionCanBeDone(ActionType action, BaseObject target)
        {
            ResourcesAmount cost = GetResourcesAmountForAction(action, target);
            // Every resource index from 0 up to Res_Gem is compared; with 10 wood against a cost
            // of 15 wood, this returns false.
            for (int i = 0; i <= (int)ResourceType.Res_Gem; i++)
            {
                if (Player.I.ResourcesHave[i] < cost[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Building on a building place is priced as the building it makes.
        /// </summary>
        private static ObjectType DataType(BaseObject target)
        {
            // Both the price and the reward come from the data of the type being built.
            return target is BuildingArea ? (target as BuildingArea).objToBuild : target.ObjectType;
        }

        public ResourcesAmount GetResourcesAmountForAction(ActionType action, BaseObject target)
        {
            return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetCost(DataType(target), action);
        }

        public ResourcesAmount GetReward(ActionType action, BaseObject target)
        {
            ResourcesAmount reward = wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetReward(DataType(target), action);
            for (int i = 0; i <= (int)ResourceType.Res_Gem; i++)
            {
                // Each resource is scaled by the target's RewardMultiplier; for example, 5 food
                // with a multiplier of 2 gives 10.
                reward[i] *= target.RewardMultiplier;
            }
            return reward;
        }

        public int GetWorkTime(ActionType action, BaseObject target)
        {
            return wqLocalSingletonBehaviour<ObjectsDataManager>.I.GetWorkTime(DataType(target), action);
        }

        /// <summary>
        /// A humorist works at a production building as its CurrentHumorist.
        /// </summary>
        public void OnWorkStart(ActionType action, BaseMapObject target, List<Unit> workers)
        {
            // The first humorist among the workers becomes the building's current humorist for the
            // length of the work.
            if (action == ActionType.Act_Obj_Work)
            {
                (target as ProductionBuilding).CurrentHumorist = workers.OfType<Humorist>().FirstOrDefault();
            }
        }

        /// <summary>
        /// Pays the reward of the work on target and applies its result.
        /// </summary>
        public void OnWorkComplete(ActionType action, BaseMapObject target)
        {
            // Computed from the target before it is removed or replaced, since the price data is
            // keyed on its type.
            ResourcesAmount reward = GetReward(action, target);
            Player.I.AddResources(reward);
            if (wqGlobalSingletonBehaviour<ProjectSettings>.I.isTrophiesEnabled)
            {
                AchievementManager.I.Handleevent_resourcesAdd(reward);
            }

            // done is the type reported to TaskManager. It is the old type for removal and
            // enabling, the new type for build and upgrade, and Obj_None for production work or an
            // object that still needs enabling.
            ObjectType done = target.ObjectType;
            switch (action)
            {
                case ActionType.Act_Obst_Remove:
                    Remove(target);
                    break;
                case ActionType.Act_Obj_Build:
                    done = Replace(target, (target as BuildingArea).objToBuild);
                    break;
                case ActionType.Act_Obj_Upgrade:
                    done = Replace(target, NextLevel(target.ObjectType));
                    break;
                case ActionType.Acr_Obj_Enable:
                    Enable(target);
                    // An object that still counts as to enable after this step reports Obj_None
                    // instead of its type.
                    if (IsToEnable(target))
                    {
                        done = ObjectType.Obj_None;
                    }
                    break;
                case ActionType.Act_Obj_Work:
                    (target as ProductionBuilding).CurrentHumorist = null;
                    done = ObjectType.Obj_None;
                    break;
            }
            // Every finished action reports its progress, whichever case ran.
            wqLocalSingletonBehaviour<TaskManager>.I.AddProgress(action, done, reward);
        }

        private void Remove(BaseMapObject target)
        {
            // An open chest stays on the map; the worker empties it.
            if (target is ChestProduct)
            {
                return;
            }
            if (target is Troll)
            {
                (target as Troll).PlayDeathAnim();
            }
            if (target is Sleepyhead)
            {
                (target as Sleepyhead).PlayDeathAnim();
            }
            // Removing a gremlin also counts it on the player through EnemyManager.
            if (target.IsGremlin)
            {
                wqLocalSingletonBehaviour<EnemyManager>.I.OnGremlinRemoved();
            }
            // A removed product is cleared from its building, so no building keeps a reference to
            // the destroyed object.
            foreach (ProductionBuilding building in wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.OfType<ProductionBuilding>())
            {
                if (building.product == target)
                {
                    building.product = null;
                }
            }
            DestroyObject(target);
        }

        /// <summary>
        /// A removed object stays half a second, for its death effect.
        /// </summary>
        private void DestroyObject(BaseObject obj)
        {
            // Listeners hear about the object while it is still intact, before DeInit takes it off
            // the map.
            if (event_beforeObjectDestroyed != null)
            {
                event_beforeObjectDestroyed(obj);
            }
            obj.DeInit(true, 0.5f);
        }

        /// <summary>
        /// Puts a new object of the given type in the place of target.
        /// </summary>
        private ObjectType Replace(BaseObject target, ObjectType type)
        {
            // The new object is created at the old one's position.
            GameObject go = (GameObject)Instantiate(wqLocalSingletonBehaviour<ObjectsManager>.I.GetPrefab(type), target.transform.position, Quaternion.identity);
            BaseObject obj = go.GetComponent<BaseObject>();
            obj.ObjectPathPoint = target.ObjectPathPoint;
            // The old object is deinitialized first, so it takes no more clicks.
            DestroyObject(target);
            if (target is House)
            {
                // The units move into the new house, which counts the free ones in its Init.
                foreach (Unit unit in (target as House).units)
                {
                    // Reparented, so the units belong to and move with the new house.
                    unit.transform.parent = go.transform;
                    unit.objectHouse = obj as House;
                }
                (obj as House).units.AddRange((target as House).units);
            }
            if (target is ProductionBuilding && (target as ProductionBuilding).product != null)
            {
                (obj as ProductionBuilding).product = (target as ProductionBuilding).product;
                (obj as ProductionBuilding).product.transform.parent = go.transform;
            }
            // The new object is registered in objectsList, then initialised, then joined to
            // production and announced.
            wqLocalSingletonBehaviour<ObjectsManager>.I.objectsList.Add(obj);
            obj.Init(type);
            if (obj is ProductionBuilding)
            {
                // A new production building needs its own product-flight subscription, since Start
                // joined only the buildings present at level start.
                JoinProduction(obj as ProductionBuilding);
            }
            ObjectCreated(obj);
            return type;
        }

        private void JoinProduction(ProductionBuilding building)
        {
            // The building's product is read when the event fires, so the product of each landing
            // is the one announced.
            building.productFlyFinish_event += () => ObjectCreated(building.product);
        }

        private void ObjectCreated(BaseObject obj)
        {
            if (event_afterObjectCreated != null)
            {
                event_afterObjectCreated(obj);
            }
        }

        private static void Enable(BaseObject target)
        {
            if (target is Statue) (target as Statue).Restore();
            if (target is Tower) (target as Tower).Restore();
            if (target is Wharf) (target as Wharf).Restore();
            if (target is Stoneheadge) (target as Stoneheadge).Restore();
            if (target is WaterColumn) (target as WaterColumn).Restore();
            // Subways, tunnels and quest objects advance one state per finished enabling, so they
            // may need the action several times.
            if (target is Subway) (target as Subway).SetState((target as Subway).CurrentState + 1, true);
            if (target is TunnelCrash) (target as TunnelCrash).SetState((target as TunnelCrash).CurrentState + 1, true);
            if (target is QuestObject) (target as QuestObject).SetNextState();
        }
    }
}

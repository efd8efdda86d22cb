/*
 * Tests of the order flow, from a click to a finished action. A click queues an action and charges
 * its cost, and a second click cancels it while it is still queued. A worker from the nearest
 * house takes the action, walks there, works with the tool the object calls for and carries the
 * reward home. These tests also cover the queue limits, buildings that are built or upgraded, and
 * animation libraries set at start. Each test starts the level, clicks objects, and uses Run or
 * RunUntil to check resources, the queue, the worker's state and destroyed objects.
 */
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

public class OrderFlowTests : LevelTest
{
    [Fact]
    public void ClickQueuesTheActionChargesAndShowsTheCheckmark()
    {
        Start();
        Click(level.wood);

        ActionsQueueManager.Action order = ActionsQueueManager.I.actionsQueue.Single();
        Assert.Equal(ActionType.Act_Obst_Remove, order.action);
        // The cost is charged when the action is queued: food goes from 10 to 8 before any worker
        // moves.
        Assert.Equal(8, Player.I.ResourcesHave.food);
        Assert.Equal(level.wood.transform, order.gui_checkmark.transform.parent);
        Assert.Equal(ActionType.Act_Obst_Remove, level.wood.currentAction_passive);
    }

    [Fact]
    public void SecondClickCancelsAndRefundsOnlyBeforeAWorkerLeft()
    {
        Start();
        Click(level.wood);
        // A second click while the action is still queued removes it and refunds the 2 food.
        Click(level.wood);
        Assert.Empty(ActionsQueueManager.I.actionsQueue);
        Assert.Equal(10, Player.I.ResourcesHave.food);
        Assert.Equal(ActionType.Act_None, level.wood.currentAction_passive);

        Click(level.wood);
        Run(0.1f);
        // After 0.1 s a worker has taken the action, so the second click neither cancels it nor
        // refunds the cost.
        Click(level.wood);
        Assert.Single(ActionsQueueManager.I.actionsInProgress);
        Assert.Equal(8, Player.I.ResourcesHave.food);
    }

    [Fact]
    public void ObjectBeingRemovedTakesNoClicks()
    {
        Start();
        Click(level.wood);
        RunUntil(() => !ObjectsManager.I.objectsList.Contains(level.wood), 10f);
        // An object already removed from the list takes no new order and costs nothing.
        Click(level.wood);
        Assert.Empty(ActionsQueueManager.I.actionsQueue);
        Assert.Equal(8, Player.I.ResourcesHave.food);
    }

    [Fact]
    public void QueueTakesOneOrderPerObjectAndTenAtMost()
    {
        Obstacle[] stones = null;
        Start(s => stones = Enumerable.Range(0, 11).Select(i => s.MapObject<Obstacle>("Stone", ObjectType.Obst_Stone01, s.points[1], s.root)).ToArray());
        Player.I.ResourcesHave.food = 100;

        ActionsQueueManager.I.AddAction(ActionType.Act_Obst_Remove, stones[0]);
        // Adding an action for the same object again is ignored.
        ActionsQueueManager.I.AddAction(ActionType.Act_Obst_Remove, stones[0]);
        Assert.Single(ActionsQueueManager.I.actionsQueue);
        foreach (Obstacle stone in stones.Skip(1))
        {
            // Clicks on the other ten stones fill the queue only up to MaxActionsInQueue.
            Click(stone);
        }
        Assert.Equal(ActionsQueueManager.MaxActionsInQueue, ActionsQueueManager.I.actionsQueue.Count);
    }

    [Fact]
    public void ClickOnWhatThePlayerCannotPayQueuesNothing()
    {
        Start();
        // The player cannot pay for the house action, so nothing is queued and the 10 wood stays
        // untouched.
        Click(level.house);
        Assert.Empty(ActionsQueueManager.I.actionsQueue);
        Assert.Equal(10, Player.I.ResourcesHave.wood);
    }

    [Fact]
    public void WorkerWalksWorksAndTheObstacleIsRemovedWithItsReward()
    {
        WorkPanel panel = null;
        Start(s =>
        {
            panel = LevelScene.Add<WorkPanel>("workPanel", s.wood.gameObject);
            // timerLabel and imageFill are private, so the panel gets them through Inspector.Set.
            Inspector.Set(panel, "timerLabel", LevelScene.Add<tk2dTextMesh>("timer", panel.gameObject));
            Inspector.Set(panel, "imageFill", LevelScene.Add<UnityEngine.UI.Image>("fill", panel.gameObject));
            s.wood.workPanel = panel;
            // The house and its path point are moved to an odd position. The worker still ends up
            // exactly at (200, -20), the wood's work place.
            s.house.transform.position = s.points[0].transform.position = new Vector3(33.3f, 21.1f, 0);
        });
        BaseObject destroyed = null;
        GameLogicManager.I.event_beforeObjectDestroyed += o => destroyed = o;
        Click(level.wood);
        Run(0.1f);
        Worker worker = level.workers.Single(w => !w.IsFree);
        // Of the two workers, one is now busy, so the free worker count reads 1.
        Assert.Equal(1, Player.I.ResourcesHave.worker);

        RunUntil(() => level.wood.IsAllWorkersArrived, 5f);
        Assert.True(worker.transform.position == new Vector3(200, -20, 0));
        // The checkmark is destroyed once every worker has arrived.
        Assert.False(ActionsQueueManager.I.actionsInProgress.Single().gui_checkmark);
        Assert.Equal("Hammer", worker.animator.CurrentStateName);
        Assert.True(worker.axe.activeSelf);
        RunUntil(() => Effects(EffectType.kEffect_WoodDestruction) > 0, 1f);
        Assert.True(Playing(AudioClipId.sound_worker_cut));
        Run(1f);
        // About a second into the work, the panel shows 1 to 3 seconds left and a partly filled
        // bar.
        Assert.Matches("^00:0[123]$", panel.GetComponentInChildren<tk2dTextMesh>().text);
        Assert.InRange(panel.GetComponentInChildren<UnityEngine.UI.Image>().fillAmount, 0.1f, 0.9f);

        RunUntil(() => destroyed != null, 3f);
        Assert.Equal(level.wood, destroyed);
        Assert.DoesNotContain(level.wood, ObjectsManager.I.objectsList);
        // The 5 wood reward is added when the wood is destroyed, not when the worker gets home.
        Assert.Equal(15, Player.I.ResourcesHave.wood);
        Assert.Empty(ActionsQueueManager.I.actionsInProgress);
        Assert.True(worker.bag.activeSelf);
        Assert.Equal("res_wood", worker.ico_res.CurrentSprite.name);

        RunUntil(() => worker.IsFree, 5f);
        Assert.Equal(2, Player.I.ResourcesHave.worker);
        // When the worker returns, the free worker count goes back to 2, and the wood total is not
        // raised a second time.
        Assert.Equal(15, Player.I.ResourcesHave.wood);
        Run(1f);
        // The removed wood object is destroyed about a second later.
        Assert.False(level.wood);
    }

    [Fact]
    public void WorkersOfTheNearestHouseGoFirst()
    {
        House near = null;
        Start(s =>
        {
            near = s.MapObject<House>("NearHouse", ObjectType.Obj_House01, s.points[1], s.root);
            // The extra house at points[1] is nearer to the wood than the level's house, so its
            // only worker gets the order, and all of the level's workers stay free.
            s.MakeWorker(near, 0);
        });
        Click(level.wood);
        Run(0.1f);
        Assert.False(near.units[0].IsFree);
        Assert.True(level.workers.All(w => w.IsFree));
    }

    [Fact]
    public void WorkerTakesTheToolTheObjectNameCallsFor()
    {
        Obstacle[] obstacles = null;
        Start(s =>
        {
            s.MakeWorker(s.house, 2);
            obstacles = new[] { ObjectType.Obst_Stone01, ObjectType.Obst_Food01, ObjectType.Obst_Swamp01 }
                .Select(t => s.MapObject<Obstacle>(t.ToString(), t, s.points[1], s.root)).ToArray();
        });
        Player.I.ResourcesHave.food = Player.I.ResourcesHave.wood = 100;
        obstacles.ToList().ForEach(Click);
        RunUntil(() => obstacles.All(o => o.IsAllWorkersArrived), 5f);

        Worker[] workers = level.house.units.Cast<Worker>().ToArray();
        // Workers take orders in slot order. Stone gives Hammer with kirka shown, food gives Pick
        // with pick, and swamp gives Hammer_2 with hammer. The axe, which is for wood, stays off.
        Assert.Equal(new[] { "Hammer", "Pick", "Hammer_2" }, workers.Select(w => w.animator.CurrentStateName));
        Assert.Equal(new[] { true, true, true }, new[] { workers[0].kirka.activeSelf, workers[1].pick.activeSelf, workers[2].hammer.activeSelf });
        Assert.False(workers[0].axe.activeSelf);
    }

    [Fact]
    public void BuildingAreaBecomesTheBuildingAndTheMillIsUpgraded()
    {
        BuildingArea area = null;
        Start(s =>
        {
            area = s.MapObject<BuildingArea>("Area", ObjectType.Obj_BuildingPlace, s.points[2], s.root);
            area.objToBuild = ObjectType.Obj_Sawmill01;
            ObjectsManager objects = s.root.GetComponentInChildren<ObjectsManager>();
            // The prefabs for the sawmill and Mill02 are registered under s.prefabs with no path
            // point, for ObjectsManager to use when building and upgrading.
            objects.prefabs.Add(s.MapObject<ProductionBuilding>("Sawmill", ObjectType.Obj_Sawmill01, null, s.prefabs));
            objects.prefabs.Add(s.MapObject<ProductionBuilding>("Mill02", ObjectType.Obj_Mill02, null, s.prefabs));
        });
        BaseObject created = null;
        GameLogicManager.I.event_afterObjectCreated += o => created = o;
        Player.I.AddResources(new ResourcesAmount { wood = 100, stone = 100 });
        Click(area);
        Click(level.mill);
        RunUntil(() => ObjectsManager.I.objectsList.Count(o => o.ObjectType == ObjectType.Obj_Sawmill01 || o.ObjectType == ObjectType.Obj_Mill02) == 2, 30f);

        BaseObject mill2 = ObjectsManager.I.objectsList.Single(o => o.ObjectType == ObjectType.Obj_Mill02);
        Assert.Equal(level.points[3], mill2.ObjectPathPoint);
        // The upgraded mill takes the old mill's point and is placed exactly at that point's
        // position.
        Assert.Equal(level.points[3].PointPosition, mill2.transform.position);
        Assert.NotNull(created);
        Run(1f);
        Assert.False(area);
        // The building area and the old mill are destroyed within a second of being replaced.
        Assert.False(level.mill);
    }

    [Fact]
    public void HouseUpgradedByItsOwnWorkerKeepsItsWorkersCounted()
    {
        Start(s => s.root.GetComponentInChildren<ObjectsManager>().prefabs.Add(s.MapObject<House>("House02", ObjectType.Obj_House02, null, s.prefabs)));
        Player.I.AddResources(new ResourcesAmount { wood = 100, stone = 100 });
        Click(level.house);
        RunUntil(() => !level.house, 30f);
        Run(1f);

        // The House02 that replaces the house has the same worker list. The free worker count
        // matches the number of free units in the scene.
        Assert.Equal(level.workers, ObjectsManager.I.objectsList.OfType<House>().Single().units);
        Assert.Equal(Object.FindObjectsOfType<Unit>().Count(u => u.IsFree), Player.I.ResourcesHave.worker);
    }

    [Fact]
    public void WaterLilyTakesItsAnimationFromTheLibrary()
    {
        Obstacle lily = null;
        tk2dSpriteAnimation library = null;
        Start(s =>
        {
            lily = s.MapObject<Obstacle>("Lily", ObjectType.Obst_Waterlily, s.points[1], s.root);
            lily.gameObject.AddComponent<tk2dSpriteAnimator>();
            library = LevelScene.Add<tk2dSpriteAnimation>("lilyAnimation", s.root);
            // The water lily's animator takes the library held by AnimationsLibsManager in its
            // waterlilySpriteAnimation field.
            Inspector.Set(s.root.GetComponentInChildren<AnimationsLibsManager>(), "waterlilySpriteAnimation", library);
        });
        Assert.Equal(library, lily.GetComponent<tk2dSpriteAnimator>().Library);
    }
}

/*
 * Tests of how single map objects behave once a level runs: production buildings, humorists,
 * landmarks that are restored, subways and tunnels, quest objects, trolls, sleepyheads, chests and
 * the upgrade marker. Each test places its extra objects in the Start callback with MapObject.
 * Private fields are filled with Inspector.Set, and child objects are added for the icons, effects
 * and animators these objects use. The tests then click objects to queue actions, and use Run or
 * RunUntil to wait for the states, sprites, sounds and resources they check.
 */
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

public class MapObjectTests : LevelTest
{
    /// <summary>
    /// Adds a path point at the given position and links it both ways to an existing point, so the
    /// new point joins the path graph from either side.
    /// </summary>
    private static PathPoint Point(LevelScene s, Vector3 position, PathPoint linked)
    {
        PathPoint point = LevelScene.Add<PathPoint>("point", s.root, position);
        point.links.Add(linked);
        linked.links.Add(point);
        return point;
    }

    [Fact]
    public void MillProducesFoodThatLandsAsAnObstacleAndStartsAgainOnceTaken()
    {
        Start();
        // The production sound comes within 13 s of start, and the product appears no more than
        // 1.5 s after it.
        RunUntil(() => Playing(AudioClipId.sound_produce_food), 13f);
        RunUntil(() => level.mill.product != null, 1.5f);
        Obstacle food = (Obstacle)level.mill.product;
        Assert.Equal(ObjectType.Res_Food, food.ObjectType);
        // The food lands as an obstacle on the map. It records the Mill01 that made it, and it can
        // be clicked like any other obstacle.
        Assert.Equal(ObjectType.Obj_Mill01, food.creator);
        Assert.Contains(food, ObjectsManager.I.objectsList);

        Click(food);
        // The mill has no product once the food is taken, and a new product appears within 14 s.
        RunUntil(() => level.mill.product == null, 10f);
        Assert.Equal(15, Player.I.ResourcesHave.food);
        RunUntil(() => level.mill.product != null, 14f);
    }

    [Fact]
    public void ProductionWaitsForGameTimeAndTakesTwelveSecondsWhenItsTimeIsZero()
    {
        ProductionBuilding farm = null;
        Start(s => farm = s.MapObject<ProductionBuilding>("Farm", ObjectType.Obj_Farm01, s.points[1], s.root));
        AppTimer.I.gameTimeScale = 0f;
        // With the game time scale at 0, production does not advance even after 15 s of real time.
        Run(15f);
        Assert.Null(farm.product);

        AppTimer.I.gameTimeScale = 1f;
        float started = Time.time;
        RunUntil(() => farm.product != null, 14f);
        // Timing starts when the scale is set back to 1, and the product comes 12.9 to 13.3 s
        // after that.
        Assert.InRange(Time.time - started, 12.9f, 13.3f);
    }

    [Fact]
    public void ProductionBoostHalvesTheProductionTime()
    {
        Start(s => s.root.GetComponentInChildren<BoostsManager>().availableBoosts.Add(BoostsManager.BoostType.ProductionSpeed));
        BoostsManager.I.UseBoost(BoostsManager.BoostType.ProductionSpeed);
        // With the production boost, the mill's product comes within 7.3 s.
        RunUntil(() => level.mill.product != null, 7.3f);
    }

    [Fact]
    public void HumoristAtWorkMakesTheMillTwiceAsFastWithDoubleReward()
    {
        ProductionBuilding mill = null;
        Humorist humorist = null;
        Start(s =>
        {
            mill = s.MapObject<ProductionBuilding>("Mill03", ObjectType.Obj_Mill03, s.points[1], s.root);
            // Only Mill03 uses the humorist icons, so the level's Mill01 keeps its icon hidden.
            mill.m_HumoristIcon = LevelScene.Child("icon", mill.gameObject, Vector3.zero);
            mill.m_ActiveHumoristIcon = LevelScene.Child("activeIcon", mill.gameObject, Vector3.zero);
            House house = s.MapObject<House>("HumoristHouse", ObjectType.Obj_HumoristHouse01, s.points[4], s.root);
            house.workerType = ResourceType.Res_Humorist;
            humorist = LevelScene.Add<Humorist>("Humorist", house.gameObject);
            humorist.animator = humorist.gameObject.AddComponent<Animator>();
            // The humorist is added to the house's units by hand, like the workers that MakeWorker
            // adds.
            house.units.Add(humorist);
        });
        Assert.True(mill.m_HumoristIcon.activeSelf);
        Assert.False(level.mill.m_HumoristIcon.activeSelf);
        Assert.True(mill.product == null && level.mill.product == null);

        Click(mill);
        RunUntil(() => mill.IsAllWorkersArrived, 3f);
        Assert.Equal(humorist, mill.CurrentHumorist);
        Assert.True(mill.m_ActiveHumoristIcon.activeSelf);
        RunUntil(() => mill.product != null, 8f);
        // While the humorist is at work, the product comes within 8 s with a reward multiplier of
        // 2. Mill01, without a humorist, has produced nothing in that time.
        Assert.Equal(2, mill.product.RewardMultiplier);
        Assert.Null(level.mill.product);

        // The humorist leaves within 20 s, and the active icon goes off when it does.
        RunUntil(() => mill.CurrentHumorist == null, 20f);
        Assert.False(mill.m_ActiveHumoristIcon.activeSelf);
    }

    [Fact]
    public void LandmarksShowTheBrokenLookAndEnableRestoresThem()
    {
        Tower tower = null;
        Wharf wharf = null;
        Stoneheadge stones = null;
        WaterColumn column = null;
        GameObject towerSignal = null;
        Start(s =>
        {
            // Three more workers fill slots 2, 3 and 4 of the house, so that all five clicks below
            // can be worked together.
            new[] { 2, 3, 4 }.ToList().ForEach(i => s.MakeWorker(s.house, i));
            tower = s.MapObject<Tower>("Tower", ObjectType.Obj_tower, s.points[1], s.root);
            towerSignal = LevelScene.Child("signal", tower.gameObject, Vector3.zero);
            towerSignal.SetActive(false);
            // The tower's signal starts inactive and is set through Inspector.Set, so the restore
            // step has to switch it on.
            Inspector.Set(tower, "signal", towerSignal);
            wharf = s.MapObject<Wharf>("Wharf", ObjectType.Obj_Wharf, s.points[2], s.root);
            stones = s.MapObject<Stoneheadge>("Stoneheadge", ObjectType.Obj_Stoneheadge, s.points[3], s.root);
            stones.sparkleParticles = LevelScene.Add<ParticleSystem>("sparkle", stones.gameObject);
            // The values in additionalInfo_1 and additionalInfo_2 choose which part-numbered
            // sprite each object shows, as the names asserted below show.
            Inspector.Set(stones, "additionalInfo_2", 2);
            column = s.MapObject<WaterColumn>("WaterColumn", ObjectType.Obj_WaterColumn, s.points[3], s.root);
            Inspector.Set(column, "additionalInfo_1", 1);
            Inspector.Set(column, "additionalInfo_2", 1);
        });
        // Each landmark starts with its broken sprite. The tower's sprite keeps the same name
        // through the restore, which is why it is left out of the second check.
        Assert.Equal(new[] { "statue_broken", "tower", "port_broken", "stonehenge_part_2_broken", "water_column_1_destroyed" },
            new Component[] { level.statue, tower, wharf, stones, column }.Select(SpriteName));

        Player.I.AddResources(new ResourcesAmount { wood = 100, stone = 100 });
        new Component[] { level.statue, tower, wharf, stones, column }.ToList().ForEach(Click);
        RunUntil(() => level.statue.isRestore && tower.isRestore && wharf.isRestore && stones.isRestore && !column.isDestroyed, 15f);
        Assert.Equal(new[] { "statue", "port", "stonehenge_part_2_norm", "water_column_1" },
            new Component[] { level.statue, wharf, stones, column }.Select(SpriteName));
        Assert.True(level.statue.signal.activeSelf && towerSignal.activeSelf && stones.sparkleParticles.isPlaying);
        // A restored statue offers no more actions.
        Assert.Equal(ActionType.Act_None, GameLogicManager.I.GetAvailableAction(level.statue, false));
    }

    [Fact]
    public void WaterColumnQueueSkipsTheSecondPoint()
    {
        WaterColumn column = null;
        Start(s =>
        {
            column = s.MapObject<WaterColumn>("WaterColumn", ObjectType.Obj_WaterColumn, s.points[3], s.root);
            // Three points are added to the work points the column already has, so there are at
            // least four.
            column.workPoints.AddRange(Enumerable.Range(0, 3).Select(i => new WorkPoint()));
        });
        Assert.Equal(column.workPoints[0], column.GetFreeQueuePoint());
        column.workPoints[0].holder = level.workers[0];
        // With point 0 held, point 1 is skipped and point 2 is given.
        Assert.Equal(column.workPoints[2], column.GetFreeQueuePoint());
        column.workPoints[2].holder = column.workPoints[3].holder = level.workers[1];
        // Once points 2 and 3 are also held, no point is given, even though point 1 is free.
        Assert.Null(column.GetFreeQueuePoint());
    }

    [Fact]
    public void SubwayEnableMovesBothPortalsAndStageThreeCarriesUnitsThrough()
    {
        Subway a = null;
        Subway b = null;
        Obstacle stone = null;
        Start(s =>
        {
            PathPoint pa = Point(s, new Vector3(100, -100, 0), s.points[0]);
            PathPoint pb = Point(s, new Vector3(100, -400, 0), pa);
            a = s.MapObject<Subway>("SubwayA", ObjectType.Obj_Subway, pa, s.root);
            b = s.MapObject<Subway>("SubwayB", ObjectType.Obj_Subway, pb, s.root);
            Inspector.Set(b, "fakeWorkPoint", new WorkPoint { visualPoint = LevelScene.Child("exit", b.gameObject, new Vector3(5, 0, 0)).transform });
            // The stone lies beyond portal b, on a point linked only to pb, so a worker's route to
            // it passes through both portals.
            stone = s.MapObject<Obstacle>("Stone", ObjectType.Obst_Stone01, Point(s, new Vector3(100, -500, 0), pb), s.root);
        });
        Player.I.AddResources(new ResourcesAmount { stone = 100, gem = 100 });
        Click(a);
        RunUntil(() => a.CurrentState == Subway.State.stage2, 8f);
        // Enabling portal a also moves portal b to stage 2, and b's sprite changes with it.
        Assert.Equal(Subway.State.stage2, b.CurrentState);
        Assert.Equal("subway_horizontal_left_stage_2", SpriteName(b));

        a.SetState(Subway.State.stage3, true);
        Assert.True(b.isActivated);
        Click(stone);
        Worker worker = null;
        // The worker comes out at x 105 and y -400, which is pb's place shifted by the 5 units of
        // b's exit point.
        RunUntil(() => (worker = level.workers.FirstOrDefault(w => !w.IsFree)) != null && worker.transform.position.x == 105f, 2.5f);
        Assert.Equal(-400f, worker.transform.position.y);
        Assert.True(Playing(AudioClipId.sound_launch_metro));
    }

    [Fact]
    public void TunnelCrashEnableStepsItsStagesAndStageThreeExplodes()
    {
        TunnelCrash tunnel = null;
        Start(s => tunnel = s.MapObject<TunnelCrash>("Tunnel", ObjectType.Obj_Tunnel_Crash, s.points[1], s.root));
        Assert.Equal("tunnel_crash_left_stage_1", SpriteName(tunnel));
        Player.I.AddResources(new ResourcesAmount { stone = 100, gem = 100 });
        Click(tunnel);
        // Stage 2 comes from the first click. After one short run, a second click leads to
        // activation.
        RunUntil(() => tunnel.CurrentState == TunnelCrash.State.stage2, 8f);
        Run(0.1f);
        Click(tunnel);
        RunUntil(() => tunnel.isActivated, 8f);
        Assert.True(Playing(AudioClipId.sound_tunnel_explosion));
        Assert.Equal("tunnel_crash_left_stage_3", SpriteName(tunnel));
        // An activated tunnel shows stage 3 and offers no more actions.
        Assert.Equal(ActionType.Act_None, GameLogicManager.I.GetAvailableAction(tunnel, false));
    }

    [Fact]
    public void QuestObjectStepsThroughItsStagesUntilComplete()
    {
        QuestObject ship = null;
        QuestObject sphinx = null;
        Start(s =>
        {
            ship = s.MapObject<QuestObject>("Ship", ObjectType.Obj_ship, s.points[1], s.root);
            sphinx = s.MapObject<QuestObject>("Sphinx", ObjectType.Obj_sfinks, s.points[2], s.root);
        });
        Assert.Equal("ship_stage_1", SpriteName(ship));
        Player.I.AddResources(new ResourcesAmount { wood = 100, stone = 100 });
        Click(ship);
        RunUntil(() => ship.state == QuestObject.State.stage2, 8f);
        Assert.Equal("ship_stage_2", SpriteName(ship));
        Run(0.1f);
        Click(ship);
        // The ship takes two clicks to complete. After that it reports its act string as ship_3,
        // and a third click queues nothing.
        RunUntil(() => ship.IsComplited, 8f);
        Assert.True(Playing(AudioClipId.quest_ship_st_3));
        Assert.Equal("ship_3", ship.GetActString());
        Click(ship);
        Assert.Empty(ActionsQueueManager.I.actionsQueue);

        sphinx.SetNextState();
        sphinx.SetNextState();
        Assert.False(sphinx.IsComplited);
        // The sphinx completes on the third SetNextState call, not on the second.
        sphinx.SetNextState();
        Assert.True(sphinx.IsComplited);
    }

    private static Troll MakeTroll(LevelScene s, PathPoint point, int facing)
    {
        Troll troll = s.MapObject<Troll>("Troll", ObjectType.Obst_Troll, point, s.root);
        // additionalInfo_2 sets the troll's facing: 0 stands facing left and 1 facing right. 2
        // starts no clip.
        Inspector.Set(troll, "additionalInfo_2", facing);
        Inspector.Set(troll, "render", troll.gameObject.AddComponent<MeshRenderer>());
        troll.gameObject.AddComponent<Collider>();
        troll.animator = troll.gameObject.AddComponent<tk2dSpriteAnimator>();
        troll.animator.Library = troll.gameObject.AddComponent<tk2dSpriteAnimation>();
        troll.animator.Library.clips = new[] { "Troll_stand_left", "Troll_yawn_left", "Troll_stand_right", "Troll_yawn_right" }
            .Select(n => new tk2dSpriteAnimationClip { name = n, length = 1f }).ToArray();
        return troll;
    }

    [Fact]
    public void TrollStandsOnItsPointFacingAsSetAndYawnsEverySixthClip()
    {
        Troll[] trolls = null;
        Start(s => trolls = new[] { 0, 1, 2 }.Select(i => MakeTroll(s, s.points[i + 1], i)).ToArray());
        // The troll stands on its point, moved 60 units toward the camera on z.
        Assert.Equal(level.points[1].PointPosition + new Vector3(0, 0, -60), trolls[0].transform.position);
        Assert.Equal("Troll_stand_left", trolls[0].animator.CurrentClip.name);
        Assert.Equal("Troll_stand_right", trolls[1].animator.CurrentClip.name);
        Assert.Null(trolls[2].animator.CurrentClip);

        int clips = 0;
        trolls[0].animator.AnimationCompleted += (a, c) => clips++;
        RunUntil(() => trolls[0].animator.CurrentClip.name == "Troll_yawn_left", 60f);
        // The troll yawns after six completed clips.
        Assert.Equal(6, clips);
    }

    [Fact]
    public void RemovedTrollDiesWithItsEffectBeforeItGoes()
    {
        Troll troll = null;
        Start(s => troll = MakeTroll(s, s.points[2], 0));
        Player.I.ResourcesHave.food = 100;
        Click(troll);
        RunUntil(() => !ObjectsManager.I.objectsList.Contains(troll), 15f);
        // When the troll leaves the objects list, its collider and UI item are off at once, but it
        // stays visible.
        Assert.False(troll.GetComponent<Collider>().enabled);
        Assert.False(troll.GetComponent<tk2dUIItem>().enabled);
        Assert.True(troll.GetComponent<MeshRenderer>().enabled);
        Run(0.2f);
        // It is hidden 0.2 s later, with one BuildingEnd effect, and destroyed 0.5 s after that.
        Assert.False(troll.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(1, Effects(EffectType.kEffect_BuildingEnd));
        Run(0.5f);
        Assert.False(troll);
    }

    [Fact]
    public void SleepyheadFacesItsSpawnPointAndSleepsAwayWhenRemoved()
    {
        Sleepyhead[] sleepers = null;
        Start(s => sleepers = new[] { 100, -100 }.Select(x =>
        {
            Sleepyhead sleeper = s.MapObject<Sleepyhead>("Sleepyhead", ObjectType.Obst_Slepyhead, s.points[2], s.root);
            Inspector.Set(sleeper, "spawnPoint", new Vector3(x, 100, 0));
            sleeper.modelPivot = LevelScene.Child("pivot", sleeper.gameObject, Vector3.zero).transform;
            sleeper.animator = sleeper.gameObject.AddComponent<Animator>();
            sleeper.animator.states.Add(new AnimatorState { name = "sleepDead" });
            sleeper.gameObject.AddComponent<Collider>();
            return sleeper;
        }).ToArray());
        // A spawn point at x 100 turns the pivot to yaw 45, and one at x -100 turns it to -45. The
        // body tilts -30 on x.
        Assert.Equal(45f, sleepers[0].modelPivot.localEulerAngles.y, 3);
        Assert.Equal(-45f, sleepers[1].modelPivot.localEulerAngles.y, 3);
        Assert.Equal(new Vector3(-30, 0, 0), sleepers[0].transform.localEulerAngles);

        Player.I.ResourcesHave.food = 100;
        Click(sleepers[0]);
        RunUntil(() => !ObjectsManager.I.objectsList.Contains(sleepers[0]), 15f);
        // A removed sleepyhead plays sleepDead. It is still there 9.5 s later and gone 0.6 s after
        // that.
        Assert.Equal("sleepDead", sleepers[0].animator.CurrentStateName);
        Run(9.5f);
        Assert.True(sleepers[0]);
        Run(0.6f);
        Assert.False(sleepers[0]);
    }

    [Fact]
    public void OpenChestRewardGoesHomeAndTheChestTurnsEmpty()
    {
        ChestProduct chest = null;
        Start(s => chest = s.MapObject<ChestProduct>("Chest", ObjectType.Obj_chest_product, s.points[2], s.root));
        Click(chest);
        RunUntil(() => chest.state == ChestProduct.State.empty, 8f);
        Worker worker = level.workers.Single(w => !w.IsFree);
        Assert.True(worker.bag.activeSelf && worker.ico_res.gameObject.activeSelf);
        Assert.Equal("res_gem", worker.ico_res.CurrentSprite.name);
        Assert.Equal("chest_product_empty", SpriteName(chest));
        // Opening the chest adds 3 gems at once. The worker then carries a bag with the gem icon
        // home.
        Assert.Equal(3, Player.I.ResourcesHave.gem);
        Run(1f);
        Assert.Contains(chest, ObjectsManager.I.objectsList);
        // The empty chest stays on the map but offers no more actions.
        Assert.Equal(ActionType.Act_None, GameLogicManager.I.GetAvailableAction(chest, false));
    }

    [Fact]
    public void UpgradeMarkerFollowsThePlayersResources()
    {
        Start();
        Assert.True(level.millUpgradeIcon.gameObject.activeSelf);
        Assert.Equal("building_not_enough_resources_to_upgrade", level.millUpgradeIcon.CurrentSprite.name);
        Player.I.AddResources(new ResourcesAmount { wood = 10 });
        // The player starts with 10 wood. With 10 more wood, the marker switches to the sprite for
        // enough resources.
        Assert.Equal("building_enough_resources_to_upgrade", level.millUpgradeIcon.CurrentSprite.name);
    }
}

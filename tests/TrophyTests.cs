/*
 * Checks how trophies are earned, shown and kept during play. Each test edits the scene in the
 * Start callback or through Player.I. Play is triggered by clicking map objects, then RunUntil
 * waits on the trophy panel, an object's destruction or the level's end. Assertions read
 * Player.I.achievements indexed by AchievementType, the trophy panel labels and
 * AchievementManager.I.earnedList.
 */
using System.Collections.Generic;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

public class TrophyTests : LevelTest
{
    [Fact]
    public void BuildingAMillEarnsBuilderWhichIsShownAndLoadedInTheNextScene()
    {
        BuildingArea area = null;
        Start(s =>
        {
            // 30 wood must be enough to build the mill; the Mill01 prefab is added so
            // ObjectsManager has it to build.
            s.root.GetComponentInChildren<Player>().ResourcesHave.wood = 30;
            area = s.MapObject<BuildingArea>("Area", ObjectType.Obj_BuildingPlace, s.points[1], s.root);
            area.objToBuild = ObjectType.Obj_Mill01;
            s.root.GetComponentInChildren<ObjectsManager>().prefabs.Add(
                s.MapObject<ProductionBuilding>("Mill01", ObjectType.Obj_Mill01, null, s.prefabs));
        });
        Click(area);
        // Waits until the trophy panel starts animating, which the finished mill must trigger.
        RunUntil(() => level.trophyPanel.IsAnimate);

        Assert.Equal(1, Player.I.achievements[(int)AchievementType.Builder]);
        Assert.True(level.trophyPanel.panel.activeSelf);
        Assert.Equal("True Builder", level.trophyPanel.titleLabel.text);

        // Clearing and starting again builds a fresh scene, so the Builder value read afterwards
        // must have been saved and loaded.
        Scene.Clear();
        Start();
        Assert.Equal(1, Player.I.achievements[(int)AchievementType.Builder]);
    }

    [Fact]
    public void TheLastMissingTrophyBringsAllTrophiesShownAfterItAndIsEarnedOnce()
    {
        Obstacle first = null, second = null;
        Start(s =>
        {
            s.root.GetComponentInChildren<Player>().ResourcesHave.food = 40;
            first = s.MapObject<Obstacle>("Mummy1", ObjectType.Obst_Mummy, s.points[1], s.root);
            second = s.MapObject<Obstacle>("Mummy2", ObjectType.Obst_Mummy, s.points[1], s.root);
        });
        // Indices 0 to 13 cover the trophies; every one but Mummy is set as already earned.
        for (int i = 0; i < 14; i++)
        {
            Player.I.achievements[i] = i == (int)AchievementType.Mummy ? 0 : 1;
        }
        // Both mummies are clicked, so removing the second must not earn Mummy a second time.
        Click(first);
        Click(second);

        // The titles in the order the panel starts showing them, until both mummies are gone.
        List<string> shown = new List<string>();
        bool showing = false;
        RunUntil(() =>
        {
            // A title is recorded only on the frame the panel turns active, so each showing counts
            // once.
            if (level.trophyPanel.panel.activeSelf && !showing) shown.Add(level.trophyPanel.titleLabel.text);
            showing = level.trophyPanel.panel.activeSelf;
            // A destroyed Unity object converts to false, so this waits for the second mummy to be
            // gone and the panel to be idle.
            return !second && !level.trophyPanel.IsAnimate;
        });

        Assert.Equal(new[] { "Friend of Clear Roads", "Winner for Life" }, shown);
        Assert.Equal(new[] { AchievementType.Mummy, AchievementType.AllTrophies }, AchievementManager.I.earnedList);
        Assert.Equal(1, Player.I.achievements[(int)AchievementType.AllTrophies]);
    }

    [Theory]
    [InlineData(1, 0, 12, AchievementType.Expert01, 1)]
    [InlineData(15, 13, 24, AchievementType.Expert02, 1)]
    // Level 14, the land's first, is left without stars.
    [InlineData(15, 14, 24, AchievementType.Expert02, 0)]
    public void ThreeStarsOnEveryLevelOfTheLandEarnItsExpertTrophyAtTheLevelEnd(int levelNumber, int from, int to, AchievementType trophy, int earned)
    {
        Start(s =>
        {
            Player player = s.root.GetComponentInChildren<Player>();
            player.CurrentLevel = levelNumber;
            // Every level in the range gets three stars except the one being played. That level is
            // set to 0, so the win itself must give its three.
            for (int i = from; i <= to; i++)
            {
                player.levelStars[i] = i == levelNumber - 1 ? 0 : 3;
            }
            TaskManager tasks = s.root.GetComponentInChildren<TaskManager>();
            // A single task, remove one wood, so clicking level.wood completes the level.
            tasks.taskType = new[] { TaskType.remove_wood };
            tasks.taskAmount = new[] { 1 };
        });
        Click(level.wood);
        // _levelstart turning false marks the level's end, where the expert check must run.
        RunUntil(() => !TimerPanel.I._levelstart);

        Assert.Equal(3, Player.I.levelStars[levelNumber - 1]);
        // Stars index from 0, so level 15 is index 14. In the third case the range starts at 14,
        // index 13 keeps its default and the trophy stays 0.
        Assert.Equal(earned, Player.I.achievements[(int)trophy]);
    }

    [Fact]
    public void CollectedResourcesCountTowardsTakeResource1000OnlyWhileTheLevelRuns()
    {
        Obstacle wood2 = null;
        Start(s => wood2 = s.MapObject<Obstacle>("Wood2", ObjectType.Obst_Wood01, s.points[1], s.root));
        // 996 is four short of 1000, so one counted wood removal must push it over.
        Player.I.AmountResourcesCollected = 996;

        // With the level marked as not running, removing the wood must leave the count at 996.
        level.timerPanel._levelstart = false;
        Click(level.wood);
        RunUntil(() => !level.wood);
        Assert.Equal(996, Player.I.AmountResourcesCollected);

        level.timerPanel._levelstart = true;
        Click(wood2);
        RunUntil(() => !wood2);
        // The second wood must add 5, so 996 + 5 = 1001 crosses 1000 and earns the trophy.
        Assert.Equal(1001, Player.I.AmountResourcesCollected);
        Assert.Equal(1, Player.I.achievements[(int)AchievementType.TakeResource1000]);
    }
}

/*
 * Tests that run a whole level: each test builds the scene through Start, passing a callback that
 * edits the scene's components before play, then advances time with Run or RunUntil and checks the
 * managers, the UI and the sounds. The tests cover the tasks panel, star scoring at the end of a
 * level, the timer thresholds, the boosts and their button, and the game time scale. Settings
 * needed at level start go through the callback via s.root. Later changes go straight through
 * singletons such as Player.I and BoostsManager.I.
 */
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

public class LevelFlowTests : LevelTest
{
    /// <summary>
    /// Sets the three end-condition amounts on the scene's TaskManager, most stars first. They must
    /// be set in the Start callback, because the timer and the star count are checked against them
    /// as soon as play begins.
    /// </summary>
    private static void Thresholds(LevelScene s, int three, int two, int one)
    {
        TaskManager tasks = s.root.GetComponentInChildren<TaskManager>();
        tasks.endCodtitionAmount03 = three;
        tasks.endCodtitionAmount02 = two;
        tasks.endCodtitionAmount01 = one;
    }

    [Fact]
    public void LevelStartSetsUpTheMapAndTheTasksPanelLaysOutAndSweepsASolvedTask()
    {
        // Widening every task line to 60 per character is what forces the second line to wrap in
        // the layout checked below.
        Start(s => s.tasksPanel.tasks.ToList().ForEach(t => t.characterWidth = 60));
        Assert.Equal(4, ObjectsManager.I.objectsList.Count);
        Assert.True(TimerPanel.I._levelstart);
        tk2dTextMesh[] lines = level.tasksPanel.tasks;
        Run(0.1f);
        // The trailing number is the amount still needed, so after the wood is removed it drops
        // from 1 to 0.
        Assert.Equal("^c620FRemove wood^c00DF (1)", lines[0].text);
        // The first row sits at y 90, and each following row sits 45 lower.
        Assert.Equal(new Vector3(-720, 90, 0), lines[0].transform.parent.localPosition);
        // 15 visible characters of 60 each pass the right edge, so the second line wraps.
        Assert.Equal(new Vector3(-720, 45, 0), lines[1].transform.parent.localPosition);

        Click(level.wood);
        RunUntil(() => TaskManager.I.taskHaveAmount[0] == 1, 10f);
        Assert.Equal("^c440FRemove wood (0)", lines[0].text);
        Assert.Equal("task_solved", level.tasksPanel.tasksIcons[0].CurrentSprite.name);
        Assert.True(Playing(AudioClipId.sound_task_completed) && level.tasksPanel.tasksEndEffect[0].isPlaying);
        RunUntil(() => !lines[0].transform.parent.gameObject.activeSelf, 10f);
        // The hidden line leaves its row to the next one.
        Assert.Equal(new Vector3(-720, 90, 0), lines[1].transform.parent.localPosition);
    }

    [Theory]
    [InlineData(1, 2)]
    [InlineData(3, 3)]
    public void LevelEndKeepsTheBestStarsAndSaves(int starsBefore, int starsKept)
    {
        Obstacle food = null;
        Start(s =>
        {
            // A 1-second first threshold has already passed by the time both tasks end, so the
            // level finishes with 2 stars, not 3.
            Thresholds(s, 1, 60, 90);
            food = s.MapObject<Obstacle>("Food", ObjectType.Obst_Food02, s.points[1], s.root);
        });
        Player.I.levelStars[0] = starsBefore;
        Click(level.wood);
        Click(food);
        RunUntil(() => !TimerPanel.I._levelstart, 15f);
        // Food02 gives 10 food where 5 were asked.
        Assert.Equal(new[] { 1, 10 }, TaskManager.I.taskHaveAmount);
        Assert.Equal(2, Player.I.currStarsAmount);
        // Only a better result replaces the saved one: with 1 stored, 2 is kept, and with 3
        // stored, 3 is kept. The saved string starts with level 0's value.
        Assert.Equal(starsKept, Player.I.levelStars[0]);
        Assert.StartsWith(starsKept + ",0,", PlayerPrefs.GetString("levelStars"));
    }

    [Fact]
    public void TimerTakesAStarAtEachThresholdAndRingsTenSecondsBefore()
    {
        // With thresholds 12, 16 and 20, the clock sound starts at about 4 s, the progress bar
        // reads 0.75 at about 12 s, and the first star is hidden at about 24 s.
        Start(s => Thresholds(s, 12, 16, 20));
        GameObject[] stars = level.timerPanel.stars;
        RunUntil(() => Playing(AudioClipId.sound_clocking), 6f);
        Assert.InRange(Time.time, 3.8f, 4.6f);
        Run(8f);
        Assert.Equal(0.75f, level.timerPanel.timeProgress.Value, 2);
        RunUntil(() => !stars[0].activeSelf, 14f);
        Assert.InRange(Time.time, 23.8f, 24.6f);
        Assert.Equal(2, Player.I.currStarsAmount);
        Assert.True(level.timerPanel.hideEffect.isPlaying);
        RunUntil(() => !stars[2].activeSelf, 20f);
        // By the time the last star is hidden, the middle star has gone as well, and the bar
        // reaches 0 a little later.
        Assert.False(stars[1].activeSelf);
        Assert.Equal(0, Player.I.currStarsAmount);
        Run(0.4f);
        Assert.Equal(0f, level.timerPanel.timeProgress.Value);
    }

    [Fact]
    public void ZeroThresholdIsAHundredSecondsAndComplexityZeroHasNoTimer()
    {
        // A threshold of 0 is replaced by 100 at start.
        Start(s => Thresholds(s, 0, 30, 60));
        Run(0.3f);
        Assert.Equal(100, TaskManager.I.endCodtitionAmount03);
        Scene.Clear();

        Start(s =>
        {
            Thresholds(s, 1, 2, 3);
            // With complexity 0 the clock takes nothing: 10 s past thresholds of 1, 2 and 3 still
            // leaves all three stars.
            s.root.GetComponentInChildren<PlayerProfile>().data.ids[0].complexity = 0;
        });
        Run(10f);
        Assert.Equal(3, Player.I.currStarsAmount);
        Assert.True(level.timerPanel.stars.All(s => s.activeSelf));
    }

    [Fact]
    public void FreezeTimeStopsTheClockAboveLevelEighteen()
    {
        Start(s =>
        {
            Thresholds(s, 2, 30, 60);
            // FreezeTime must be added as available, and the level is set above 18, before play.
            // With a 2 s threshold the first star survives 9.5 s and then goes within 5 s.
            s.root.GetComponentInChildren<Player>().CurrentLevel = 19;
            s.root.GetComponentInChildren<BoostsManager>().availableBoosts.Add(BoostsManager.BoostType.FreezeTime);
        });
        BoostsManager.I.UseBoost(BoostsManager.BoostType.FreezeTime);
        Run(9.5f);
        Assert.True(level.timerPanel.stars[0].activeSelf);
        RunUntil(() => !level.timerPanel.stars[0].activeSelf, 5f);
    }

    [Fact]
    public void BoostWorksThenCoolsDownAndTheButtonShowsIt()
    {
        Start();
        List<BoostsManager.BoostType> used = new List<BoostsManager.BoostType>();
        BoostsManager.I.event_boostUsed += used.Add;
        UIBoostItem button = level.boostButton;
        // With no setup, only WorkSpeed is available to the button, and using it doubles the work
        // speed.
        Click(button);
        Run(0.1f);
        Assert.Equal(new[] { BoostsManager.BoostType.WorkSpeed }, used);
        Assert.True(button.sprite_active.gameObject.activeSelf && button.workTimeProgressBar.gameObject.activeSelf);
        Assert.Equal(2f, BoostsManager.I.WorkSpeedCoeff);

        Run(15f);
        Assert.False(button.boost.isWorking);
        Assert.True(button.sprite_coolDownLine.gameObject.activeSelf);
        // A click during cooldown uses nothing, so the list keeps its single entry.
        Click(button);
        Assert.Single(used);

        RunUntil(() => button.boost.isReadyToUse, 31f);
        Run(0.1f);
        Assert.False(button.sprite_coolDownLine.gameObject.activeSelf);
        Assert.True(Playing(AudioClipId.sound_bonus_ready));
        Assert.Equal(1, Effects(EffectType.kEffect_BoostAvailable));

        // FreezeTime was never made available in this level, so UseBoost leaves it not working.
        BoostsManager.I.UseBoost(BoostsManager.BoostType.FreezeTime);
        Assert.False(BoostsManager.I.boosts[BoostsManager.BoostType.FreezeTime].isWorking);
    }

    [Fact]
    public void UnavailableBoostButtonIsGreyedAndSwitchesOff()
    {
        // MovementSpeed is not available by default, so the button switches itself off, dims its
        // background to half red and hides its foreground.
        Start(s => s.boostButton.boostType = BoostsManager.BoostType.MovementSpeed);
        Assert.False(level.boostButton.enabled);
        Assert.Equal(0.5f, level.boostButton.sprite_background.color.r);
        Assert.False(level.boostButton.sprite_foreground.gameObject.activeSelf);
    }

    [Fact]
    public void MovementAndWorkBoostsSpeedUnitsAndWork()
    {
        Start(s => s.root.GetComponentInChildren<BoostsManager>().availableBoosts.Add(BoostsManager.BoostType.MovementSpeed));
        BoostsManager.I.UseBoost(BoostsManager.BoostType.MovementSpeed);
        BoostsManager.I.UseBoost(BoostsManager.BoostType.WorkSpeed);
        Click(level.wood);
        // With both boosts on, the worker reaches the wood within 1.4 s and the wood is gone
        // within 1.7 s more.
        RunUntil(() => level.wood.IsAllWorkersArrived, 1.4f);
        RunUntil(() => !ObjectsManager.I.objectsList.Contains(level.wood), 1.7f);
    }

    [Fact]
    public void GameTimeScaleRaisesItsEventOnlyOnARealChange()
    {
        Start();
        List<float> changes = new List<float>();
        AppTimer.I.event_GameTimeScaleChanged += changes.Add;
        // Setting the scale it already has raises nothing. Setting 0.5 twice raises the event
        // once.
        AppTimer.I.gameTimeScale = 1f;
        AppTimer.I.gameTimeScale = 0.5f;
        AppTimer.I.gameTimeScale = 0.5f;
        Assert.Equal(new[] { 0.5f }, changes);
        float gameTime = AppTimer.I.gameTime;
        Run(1f);
        // At scale 0.5, one second of real time advances game time by half a second.
        Assert.Equal(gameTime + 0.5f, AppTimer.I.gameTime, 3);
    }
}

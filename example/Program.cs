/*
 * Drives the example level without a player: it builds the level, advances time in fixed
 * 0.1-second frames and clicks objects through their UI items. It clicks the house, the statue,
 * the wood and the boost button, then waits for the mill's food and for the end of the level. It
 * prints a snapshot after each stage. Run, Click and Show all read the shared level field and the
 * engine's singletons.
 */
using System;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;

/// <summary>
/// The engine's part: builds the example level, runs its frames and clicks as a player would, and
/// prints what the level shows.
/// </summary>
public static class Program
{
    private static LevelScene level;

    public static void Main()
    {
        // The timer's trace lines are left out, as in a release build.
        Debug.unityLogger.logEnabled = false;
        // A fixed seed, so random picks such as RandomElement give the same output on every run.
        UnityEngine.Random.InitState(1);
        level = LevelScene.Build();
        Run(0.5f);
        Show("Level start");

        Click("the house (its upgrade costs 15 wood and 10 stone)", level.house);
        Click("the statue", level.statue);
        Click("the wood obstacle", level.wood);
        Click("the boost button", level.boostButton);
        Run(1f);
        Show("A second after the clicks");

        Run(8f);
        Show("Eight seconds later");

        // Advances one frame at a time until the mill holds a product.
        while (level.mill.product == null)
        {
            Run(0.1f);
        }
        Show("The mill has made food");
        Click("the food", level.mill.product);
        // Runs until OnLevelEnd clears _levelstart, which happens once TaskManager reports all
        // tasks completed.
        while (TimerPanel.I._levelstart)
        {
            Run(0.1f);
        }
        Show("Level end");
        // levelStars is indexed from 0 while levels are numbered from 1.
        Console.WriteLine("Stars this time: {0}; best kept for level {1}: {2}", Player.I.currStarsAmount, Player.I.CurrentLevel, Player.I.levelStars[Player.I.CurrentLevel - 1]);
        Scene.Clear();
    }

    private static void Run(float seconds)
    {
        // The frame count is seconds / 0.1 rounded up. The 0.001 absorbs float error, so Run(1f)
        // gives 10 frames, not 11, and Run(0.5f) gives 5.
        for (int i = 0; i < Mathf.CeilToInt(seconds / 0.1f - 0.001f); i++)
        {
            Scene.RunFrame(0.1f);
        }
    }

    private static void Click(string what, Component obj)
    {
        // Goes through the object's tk2dUIItem, the same way a tap would.
        obj.GetComponent<tk2dUIItem>().SimulateClick();
        Console.WriteLine("Click on {0}: {1} order(s) queued, {2} in progress", what,
            ActionsQueueManager.I.actionsQueue.Count, ActionsQueueManager.I.actionsInProgress.Count);
    }

    private static void Show(string title)
    {
        Console.WriteLine();
        Console.WriteLine("== {0} (t = {1:0.0} s)", title, Time.time);
        Console.WriteLine("Level label: {0}", level.timerPanel.levelNumber.text);
        Console.WriteLine("Resources: {0}", Player.I.ResourcesHave);
        Console.WriteLine("Sprites: statue {0}, mill's upgrade marker {1}", SpriteName(level.statue), level.millUpgradeIcon.CurrentSprite.name);
        // Each object on the map, with its pending action in brackets when one is set.
        Console.WriteLine("Map: {0}", string.Join(", ", ObjectsManager.I.objectsList.Select(o => o.name + (o.currentAction_passive != ActionType.Act_None ? " (" + o.currentAction_passive + ")" : ""))));
        Console.WriteLine("Workers: {0}", string.Join(", ", level.workers.Select(w => w.name + " " + (w.IsFree ? "at home" : "busy") + " at " + w.transform.position + ", " + w.animator.CurrentStateName)));
        for (int i = 0; i < level.tasksPanel.tasks.Length; i++)
        {
            tk2dTextMesh task = level.tasksPanel.tasks[i];
            Console.WriteLine("Task {0}: {1}", i + 1, task.transform.parent.gameObject.activeSelf ? task.text : "(done)");
        }
        BoostsManager.Boost boost = level.boostButton.boost;
        Console.WriteLine("Timer bar {0:0.00}, stars {1}, boost {2}", level.timerPanel.timeProgress.Value,
            level.timerPanel.stars.Count(s => s.activeSelf), boost.isWorking ? "working" : boost.isReadyToUse ? "ready" : "cooling down");
        // A trophy counts as earned when its entry in achievements is at least 1.
        Console.WriteLine("Trophies earned: {0}", Player.I.achievements.Count(a => a >= 1));
    }

    private static string SpriteName(Component obj)
    {
        return obj.GetComponentInChildren<tk2dSprite>().CurrentSprite.name;
    }
}

using System;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

// The stand-in scene is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example level from a clean start.
/// </summary>
public abstract class LevelTest : IDisposable
{
    protected LevelScene level;

    protected LevelTest()
    {
        PlayerPrefs.DeleteAll();
        Debug.unityLogger.logEnabled = false;
        UnityEngine.Random.InitState(1);
    }

    protected void Start(Action<LevelScene> configure = null)
    {
        level = LevelScene.Build(configure);
        Scene.RunFrame(0.1f);
    }

    public void Dispose()
    {
        Scene.Clear();
    }

    protected static void Run(float seconds)
    {
        for (int i = 0; i < Mathf.CeilToInt(seconds / 0.1f - 0.001f); i++)
        {
            Scene.RunFrame(0.1f);
        }
    }

    /// <summary>
    /// Runs frames until the condition holds; fails after the given seconds.
    /// </summary>
    protected static void RunUntil(Func<bool> condition, float seconds = 60f)
    {
        for (float t = 0f; !condition(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            Scene.RunFrame(0.1f);
        }
    }

    protected static void Click(Component obj)
    {
        obj.GetComponent<tk2dUIItem>().SimulateClick();
    }

    protected static bool Playing(AudioClipId id)
    {
        return UnityEngine.Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip.name == id.ToString());
    }

    protected static int Effects(EffectType type)
    {
        return Scene.Objects.Count(o => o.name == type + "(Clone)");
    }

    protected static string SpriteName(Component obj)
    {
        return obj.GetComponentInChildren<tk2dSprite>().CurrentSprite.name;
    }
}

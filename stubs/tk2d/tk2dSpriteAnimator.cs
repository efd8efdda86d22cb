// Stand-in for 2D Toolkit: sprite animation clips, libraries and the animator that times them (no frames drawn).
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name;
    public float length;
    public bool loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
    public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

    public tk2dSpriteAnimationClip GetClipByName(string name) =>
        Array.Find(clips, c => c != null && c.name == name);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public tk2dSpriteAnimation Library;
    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
    float clipTime;

    public tk2dSpriteAnimationClip CurrentClip { get; private set; }
    public bool Playing { get; private set; }

    public void Play(string name)
    {
        var clip = Library != null ? Library.GetClipByName(name) : null;
        // An unknown clip name is ignored silently here; 2D Toolkit logs an error instead.
        if (clip == null) return;
        CurrentClip = clip;
        clipTime = 0;
        Playing = true;
    }

    void Update()
    {
        if (!Playing || CurrentClip == null) return;
        clipTime += Time.deltaTime;
        if (CurrentClip.loop || clipTime < CurrentClip.length) return;
        Playing = false;
        AnimationCompleted?.Invoke(this, CurrentClip);
    }
}

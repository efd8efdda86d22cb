/*
 * Exercises a running level's audio, achievements screen, localization and icons through the
 * LevelTest harness. Each test calls Start, optionally editing the scene in its callback before
 * the level runs. It then drives time with Run, RunUntil or Scene.RunFrame, and acts through Click
 * or simulated presses. The Playing and Music helpers tell the two kinds of AudioSource apart only
 * by whether the clip name starts with "music", so sound clips must never be named that way.
 * Assertions read the shared Player.I and AudioManager.I state.
 */
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;
using Xunit;

public class SoundAndScreenTests : LevelTest
{
    [Fact]
    public void PlaySoundTakesAFreeSourceAtThePlayersSoundVolumeAndReusesIt()
    {
        // Only the click has a clip here, at volume 0.8.
        Start(s => Inspector.Set(s.root.GetComponentInChildren<AudioManager>(), "soundAudioClipEntities", new List<AudioClipEntity>
        {
            new AudioClipEntity { Id = AudioClipId.sound_btn_click, TargetAudioClip = new AudioClip("click", 0.5f), Volume = 0.8f },
        }));
        // SoundVolume 50 scales to 0.5, so the expected source volume is 0.5 × 0.8 = 0.4.
        Player.I.SoundVolume = 50;

        AudioManager.I.PlaySound(AudioClipId.sound_btn_click);
        // Single fails if the call started more than one non-music source.
        AudioSource source = Playing().Single();
        Assert.Equal("click", source.clip.name);
        Assert.Equal(0.4f, source.volume, 5);

        // Running 0.6 s is expected to outlast the click, so no sound source plays. The next call
        // must then reuse that same source rather than add one.
        Run(0.6f);
        Assert.Empty(Playing());
        AudioManager.I.PlaySound(AudioClipId.sound_btn_click);
        Assert.Same(source, Playing().Single());

        // sound_bonus_ready has no entry in the list set above, so no further source may start
        // playing.
        AudioManager.I.PlaySound(AudioClipId.sound_bonus_ready);
        Assert.Single(Playing());
    }

    [Fact]
    public void ButtonSoundPlaysTheClickSoundOnClick()
    {
        // Assigned inside the Start callback so the click targets the button built in the scene.
        tk2dUIItem button = null;
        Start(s =>
        {
            button = LevelScene.Add<tk2dUIItem>("Button", s.root);
            button.gameObject.AddComponent<ButtonSound>();
        });
        Click(button);

        // Only requires that some non-music source plays a clip named after the click id.
        Assert.Contains(Playing(), p => p.clip.name == "sound_btn_click");
    }

    [Fact]
    public void LevelMusicStartsWithTheLevelAndFollowsPauseResumeAndTheMusicVolume()
    {
        Start();
        AudioSource music = Music();
        Assert.Equal("music_01", music.clip.name);
        Assert.True(music.isPlaying);

        // After 1.5 s the music must reach full volume 1 at the default setting. The MusicVolume
        // change that follows must apply at once, 40 giving 0.4, without running a frame.
        Run(1.5f);
        Assert.Equal(1f, music.volume);
        Player.I.MusicVolume = 40;
        Assert.Equal(0.4f, music.volume, 5);

        // Pause and resume act on the same source object, so the reference taken at the start
        // stays valid.
        AudioManager.I.PauseMusic();
        Assert.False(music.isPlaying);
        AudioManager.I.ResumeMusic();
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void PlayGameMusicSwitchesFromTheLevelMusicToTheGameMusic()
    {
        // gameMusicIds holds only music_05, so the game music choice has a single outcome.
        Start(s => Inspector.Set(s.root.GetComponentInChildren<AudioManager>(), "gameMusicIds", new List<AudioClipId> { AudioClipId.music_05 }));
        AudioSource music = Music();
        AudioManager.I.PlayGameMusic();
        // The switch may take up to 5 s, then 1.5 s more must bring the new clip to full volume.
        RunUntil(() => music.clip.name == "music_05", 5f);
        Run(1.5f);
        Assert.True(music.isPlaying);
        Assert.Equal(1f, music.volume);

        // Past the end of the level music's clip: the level music must not come back.
        for (float t = 0f; t < 60f; t += 0.1f)
        {
            Scene.RunFrame(0.1f);
            Assert.Equal("music_05", music.clip.name);
        }
    }

    [Fact]
    public void AchievementsScreenShowsEachTrophyItsDescriptionWhilePressedAndClosesOnOk()
    {
        AchievementsPanel window = null;
        AchievementElement builder = null, gatherer = null;
        tk2dUIItem ok = null;
        Start(s =>
        {
            // The window manager must exist before ShowWnd is reached through
            // wqSingleWindowManager.I.
            LevelScene.Add<wqSingleWindowManager>("WindowManager", s.root);
            window = LevelScene.Add<AchievementsPanel>("Achievements", s.root);
            // Starts hidden so the assertion after ShowWnd proves the window manager activates it.
            window.gameObject.SetActive(false);
            builder = Element(window, AchievementType.Builder);
            gatherer = Element(window, AchievementType.TakeResource1000);
            ok = LevelScene.Add<tk2dUIItem>("Ok", window.gameObject);
            ok.sendMessageTarget = window.gameObject;
            ok.SendMessageOnClickMethodName = "OnButtonOk_Clicked";
        });
        // Builder is earned and TakeResource1000 is not, although 1234 collected exceeds 1000. The
        // gatherer must still show its _dis sprite, so the screen follows the achievements array,
        // not the count.
        Player.I.achievements[(int)AchievementType.Builder] = 1;
        Player.I.AmountResourcesCollected = 1234;
        AchievementDescription description = AchievementDescription.I;
        // Made visible beforehand so the assertion below proves that opening the window hides the
        // description.
        description.panel.SetActive(true);

        wqSingleWindowManager.I.wndManager.ShowWnd(window);
        Assert.True(window.gameObject.activeSelf);
        Assert.False(description.panel.activeSelf);
        Assert.Equal("nastoyashiy_stroitel", builder.trophieSprite.CurrentSprite.name);
        Assert.Equal("velikiy_sobiretel_dis", gatherer.trophieSprite.CurrentSprite.name);

        // The Element helper routes down and up to OnButtonAchievement_Down and
        // OnButtonAchievement_Up, which must show and then hide the description.
        tk2dUIItem press = gatherer.GetComponent<tk2dUIItem>();
        press.SimulateDown();
        Assert.True(description.panel.activeSelf);
        Assert.Equal("Great Gatherer", description.titleLabel.text);
        // The body reports progress with thousands separators, 1234 as 1,234, against the 1,000
        // goal.
        Assert.Equal("Collect 1,000 resources (1,234/1,000).", description.bodyLabel.text);
        press.SimulateUp();
        Assert.False(description.panel.activeSelf);

        // OK sends OnButtonOk_Clicked to the window, which must deactivate it.
        Click(ok);
        Assert.False(window.gameObject.activeSelf);
    }

    [Fact]
    public void StringsGiveTheLevelLabelAndAMissingKeyAsItself()
    {
        Start();
        // The default level shows as Level 1; a key with no entry comes back unchanged.
        Assert.Equal("Level 1", level.timerPanel.levelNumber.text);
        Assert.Equal("no_such_key", LocalizationManager.GetLocalizedString("no_such_key"));
    }

    [Fact]
    public void GameIconShowsTheSpriteOfAResourceTypeOrAName()
    {
        // Built outside any level; the sprite and renderer are read back from the icon's own
        // object.
        GameIconView icon = new GameObject("Icon").AddComponent<GameIconView>();
        icon.iconSprite = icon.GetComponent<tk2dSprite>();
        Renderer renderer = icon.GetComponent<Renderer>();
        string[] names = { "resurses_food_1", "resurses_wood_1", "resurses_stone_1", "resurses_coal_1",
            "ico_head_builder", "ico_head_agent", "ico_head_engener", "ico_head_humorist" };
        // The ResourceType values cast from 0 to 7 must map, in order, to the names listed.
        for (int i = 0; i < names.Length; i++)
        {
            icon.SetIcon((ResourceType)i);
            Assert.Equal(names[i], icon.iconSprite.CurrentSprite.name);
        }

        // Res_MaxIndex must hide the renderer, and a real type such as Res_Wood must show it
        // again.
        icon.SetIcon(ResourceType.Res_MaxIndex);
        Assert.False(renderer.enabled);
        icon.SetIcon(ResourceType.Res_Wood);
        Assert.True(renderer.enabled);

        // The name overload must also re-enable a renderer hidden by Res_MaxIndex.
        icon.SetIcon(ResourceType.Res_MaxIndex);
        icon.SetIcon("ico_star");
        Assert.True(renderer.enabled);
        Assert.Equal("ico_star", icon.iconSprite.CurrentSprite.name);
    }

    /// <summary>
    /// The sound sources that play: all but the music's.
    /// </summary>
    private static AudioSource[] Playing()
    {
        // Searches every active AudioSource in the scene, not only AudioManager's.
        return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && !s.clip.name.StartsWith("music")).ToArray();
    }

    /// <summary>
    /// AudioManager's music source: the one that is given music clips.
    /// </summary>
    private static AudioSource Music()
    {
        // Single throws unless exactly one source holds a music clip, so each caller also checks
        // there is a single music source.
        return Object.FindObjectsOfType<AudioSource>().Single(s => s.clip != null && s.clip.name.StartsWith("music"));
    }

    private static AchievementElement Element(AchievementsPanel window, AchievementType type)
    {
        // Each element is a child of the window, named after its type, with its own trophy sprite
        // child.
        AchievementElement element = LevelScene.Add<AchievementElement>(type.ToString(), window.gameObject);
        element.type = type;
        element.trophieSprite = LevelScene.Add<tk2dSprite>("Sprite", element.gameObject);
        tk2dUIItem item = element.gameObject.AddComponent<tk2dUIItem>();
        item.sendMessageTarget = element.gameObject;
        item.SendMessageOnDownMethodName = "OnButtonAchievement_Down";
        item.SendMessageOnUpMethodName = "OnButtonAchievement_Up";
        return element;
    }
}

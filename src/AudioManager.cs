/*
 * Plays sound effects from a pool of AudioSources on this object and runs music on one dedicated
 * source. DoAwake merges the sound and music entries into a single lookup by clip id. PlaySound
 * takes or creates a free source and returns it to the pool after the clip length. PlayingMusic
 * repeats one clip and PlayingGameMusic cycles gameMusicIds; each switches off the other.
 * MusicFadeIn lowers music to silence, and MusicFadeOut raises it to the clip volume scaled by the
 * player's setting.
 */
#pragma warning disable 0168
#pragma warning disable 0219
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace TimeManagerEngine {
		
public class AudioManager : wqGlobalSingletonBehaviour<AudioManager> {
	
	[SerializeField] List<AudioClipEntity> soundAudioClipEntities;		
	[SerializeField] List<AudioClipEntity> musicAudioClipEntities;		
	[SerializeField] List<AudioClipId> gameMusicIds;		

	private AudioSource musicSource;			
	private List<AudioSource> freeSoundSources = new List<AudioSource>();

	private Dictionary<AudioClipId, AudioClipEntity> cachedAudioClipEntities;	
	private const int MIN_MUSIC_CLIPS_IN_ROW = 1;
	private const int MAX_MUSIC_CLIPS_IN_ROW = 1;
	private const int SILENCE_TIME_SECONDS = 0;
	private const float FADE_TIME_SECONDS = 1;
	private AudioClipEntity currentPlayingMusicClip;
	private bool gameMusicPlayingNow;	

	private Coroutine musicCoroutine;
	
	public AudioManager() {
	}
    public void UpdateMusic() {
        if (currentPlayingMusicClip != null)
        {
            // Reapplies the player's 0-100 music volume; setting 50 with clip volume 0.8 gives
            // 0.4.
            musicSource.volume = Player.Instance.MusicVolume / 100f * currentPlayingMusicClip.Volume;
        }
    }

		public override void DoAwake ()
		{
			base.DoAwake ();

            Player.I.event_music_volume_changed += UpdateMusic;
            gameObject.AddComponent<AudioListener>();
			musicSource = CreateNewAudioSource();

			cachedAudioClipEntities = new Dictionary<AudioClipId, AudioClipEntity>();
			if (soundAudioClipEntities != null) {
				// Both lists share one dictionary, so an id appearing twice, even across lists,
				// makes Add throw.
				foreach (AudioClipEntity e in soundAudioClipEntities) {
					cachedAudioClipEntities.Add(e.Id, e);
				}
			}
			if (musicAudioClipEntities != null) {
				foreach (AudioClipEntity e in musicAudioClipEntities) {
					cachedAudioClipEntities.Add(e.Id, e);
				}
			}

		}
	AudioSource CreateNewAudioSource()
	{
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.loop = false;
			return source;
	}
    
	#region Sounds
	public void PlaySound (AudioClipId soundId, float delay = 0f) {
		// A nonzero delay re-enters PlaySound later with delay 0; unknown ids are ignored.
		if (!delay.Equals(0f))
		{
			StartCoroutine(PlaySoundDelayed(soundId, delay));
			return;
		}

		if (!cachedAudioClipEntities.ContainsKey(soundId)) return;
		// Get free source:
		if (freeSoundSources.Count == 0) {
			// The pool grows only when every existing source is still playing.
			freeSoundSources.Add(CreateNewAudioSource());
		}
		AudioSource targetSource = freeSoundSources[0];
		freeSoundSources.Remove(targetSource);
	    
			targetSource.clip = cachedAudioClipEntities[soundId].TargetAudioClip;
			targetSource.volume = cachedAudioClipEntities[soundId].Volume * (Player.Instance.SoundVolume / 100f);
			targetSource.Play();

			// Release source after clip length expire:
			StartCoroutine(MakeSoundAudioSourceFree(targetSource, cachedAudioClipEntities[soundId].TargetAudioClip.length));
		

	}
	
	private IEnumerator MakeSoundAudioSourceFree (AudioSource source, float delay) {
		yield return new WaitForSeconds(delay);
		source.Stop();
		freeSoundSources.Add(source);
	}
	
	private IEnumerator PlaySoundDelayed (AudioClipId soundId, float delay) {
		yield return new WaitForSeconds(delay);
		PlaySound(soundId);
	}
	#endregion
	
	#region Music
	public void PlayMusic (AudioClipId musicId) {
		if (musicCoroutine != null) StopCoroutine(musicCoroutine);
		musicCoroutine = StartCoroutine(PlayingMusic(musicId));
	}
	
	public void PauseMusic () {
		if (musicSource.isPlaying) {
			musicSource.Pause();
		}
	}
	
	public void ResumeMusic () {
		if (musicSource.clip != null && !musicSource.isPlaying) {
			musicSource.Play();
		}
	}

	private IEnumerator PlayingMusic (AudioClipId musicId) {
		if (gameMusicPlayingNow) {
			// Stopping by name works because PlayGameMusic starts this coroutine by name.
			StopCoroutine("PlayingGameMusic");
			gameMusicPlayingNow = false;
		}
		
		// Fade out if playing music:
		if (currentPlayingMusicClip != null) {
			yield return StartCoroutine(MusicFadeIn());
		}
		
		// Loop:
		while (true) {
			
			// Get entity:
			if (cachedAudioClipEntities.ContainsKey(musicId)) {
				currentPlayingMusicClip = cachedAudioClipEntities[musicId];
				musicSource.clip = currentPlayingMusicClip.TargetAudioClip;
				musicSource.volume = 0;
				musicSource.Play();
			}
			
			// Fade in:
			yield return StartCoroutine(MusicFadeOut());
			
		    // Each pass fades up, waits the clip length minus two seconds, then fades down and
		    // restarts the same clip.
		    yield return new WaitForSeconds(currentPlayingMusicClip.TargetAudioClip.length - 2);

			// Fade out:
			yield return StartCoroutine(MusicFadeIn());
		}
	}


	public void PlayGameMusic () {
		StartCoroutine("PlayingGameMusic");
	}
	
	private IEnumerator PlayingGameMusic()
	{
		// Repeated PlayGameMusic calls end here while game music already runs.
		if (gameMusicPlayingNow) yield break;
		
		// Stop pack music:
		if (musicCoroutine != null) {
			StopCoroutine(musicCoroutine);
			yield return StartCoroutine(MusicFadeIn());
			musicCoroutine = null;
		}
		
		gameMusicPlayingNow = true;
		
		// Loop:
		while (true) {
			
			// Get list of music clips to play sequentially:
			List<AudioClipId> goingPlayMusicClips = new List<AudioClipId>();
			if (gameMusicIds == null) yield break;
			foreach (AudioClipId id in gameMusicIds) {
				goingPlayMusicClips.Add(id);
			}
			
			// Remove random count of music clips:
			int targetClipsCount = Random.Range(MIN_MUSIC_CLIPS_IN_ROW, MAX_MUSIC_CLIPS_IN_ROW + 1);
			while (goingPlayMusicClips.Count > targetClipsCount) {
				goingPlayMusicClips.RemoveAt(Random.Range(0, goingPlayMusicClips.Count));
			}
			
			// Loop music clips in list:
			foreach (AudioClipId musicClip in goingPlayMusicClips) {
				currentPlayingMusicClip = cachedAudioClipEntities[musicClip];
				musicSource.clip = currentPlayingMusicClip.TargetAudioClip;
				musicSource.volume = 0;
				musicSource.Play();
				
				yield return StartCoroutine(MusicFadeOut());

				yield return new WaitForSeconds(currentPlayingMusicClip.TargetAudioClip.length - 2);
				yield return StartCoroutine(MusicFadeIn());


			}
			
			// Silence:
			yield return new WaitForSeconds(SILENCE_TIME_SECONDS);
		}
	}
	
	private IEnumerator MusicFadeIn () {
		float elapsedTime = 0f;
		while (elapsedTime <= FADE_TIME_SECONDS) {
			float cachedVolume = currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
			// Volume is recomputed every frame so setting changes apply mid-fade; a target of 0.8
			// at 0.5 s gives 0.4.
			float delta = elapsedTime / FADE_TIME_SECONDS * cachedVolume;
			
			musicSource.volume = Mathf.MoveTowards(cachedVolume, 0f, delta);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		// Set guaranteed volume:
		musicSource.volume = 0f;
	}
	
	private IEnumerator MusicFadeOut () {
		float elapsedTime = 0f;
		float cachedVolume = musicSource.volume;
		while (elapsedTime <= FADE_TIME_SECONDS) {
            float targetVolume = currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
			// Moves from the starting volume toward the current target over FADE_TIME_SECONDS.
			float delta = elapsedTime / FADE_TIME_SECONDS * Mathf.Abs(cachedVolume - targetVolume);
			
			musicSource.volume = Mathf.MoveTowards(cachedVolume, targetVolume, delta);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		
		// Set guaranteed volume:
	    musicSource.volume = currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume / 100f);
	}
	
	public void PlayPackMusic(){
		// Levels 1-13, 14-25, 26-36, 37-49 and 50-59 map to music_01 to music_05; other levels
		// leave current music playing.
		if (Player.I.CurrentLevel > 0 && Player.I.CurrentLevel <= 13)
		{
			AudioManager.I.PlayMusic(AudioClipId.music_01);
		}
		if (Player.I.CurrentLevel > 13 && Player.I.CurrentLevel <= 25)
		{
			AudioManager.I.PlayMusic(AudioClipId.music_02);
		}
		if (Player.I.CurrentLevel > 25 && Player.I.CurrentLevel <= 36)
		{
			AudioManager.I.PlayMusic(AudioClipId.music_03);
		}
		if (Player.I.CurrentLevel > 36 && Player.I.CurrentLevel <= 49)
		{
			AudioManager.I.PlayMusic(AudioClipId.music_04);
		}
		if (Player.I.CurrentLevel > 49 && Player.I.CurrentLevel <= 59)
		{
			AudioManager.I.PlayMusic(AudioClipId.music_05);
		}
	}
	#endregion
}}
#pragma warning restore 0168
#pragma warning restore 0219

/*
 * Runs the level countdown and removes stars as time passes, but only when the selected profile's
 * complexity is nonzero. A coroutine ticks every 0.2 s and adds a scaled step to levelTime. Each
 * tick compares levelTime with three thresholds, checked in the order endCodtitionAmount03, 02,
 * 01, to play a star warning animation, sound an alert and, once _levelstart is true, hide a star.
 * Hiding a star lowers Player.currStarsAmount and moves the progress bar to its next segment.
 */
using UnityEngine;
using System.Collections;


namespace TimeManagerEngine
{
	public class TimerPanel : wqLocalSingletonBehaviour<TimerPanel>
	{
		public tk2dTextMesh levelNumber;

		public tk2dUIProgressBar timeProgress;

		public GameObject timeProgressFiller;

		public ParticleSystem hideEffect;

		public GameObject[] stars;

		public Animation[] starsAnims;

		/// <summary>
		/// Stars are hidden only while this is true; the warnings and alerts do not depend on it.
		/// </summary>
		public bool _levelstart;

		float levelTime = 0f; //секунды

		/// <summary>
		/// These are the bar values at each threshold: 0.5 when the first is reached, 0.2 at the
		/// second and 0 at the third.
		/// </summary>
		float[] progressValue = new float[3] { 0.5f, 0.2f, 0f };

		/// <summary>
		/// Each of these flag arrays holds one flag per threshold. A flag is cleared when its event
		/// fires, so each event happens at most once per level.
		/// </summary>
		bool[] isNeedHidding = new bool[3] { true, true, true };

		bool[] isNeedAnimating = new bool[3] { true, true, true };

		bool[] isNeedAlert = new bool[3] { true, true, true };

		Vector3 hideEffectPos = Vector3.zero;

		/// <summary>
		/// The star animation starts once less than 5 s remain before its threshold.
		/// </summary>
		float offLevelTimeToAnim = 5f;

		/// <summary>
		/// The clock sound plays once levelTime is within 10 s of a threshold.
		/// </summary>
		float alertDelaySeconds = 10f;

		/// <summary>
		/// This is the progress segment: 0 to 2 while stars remain and 3 once all are gone. It
		/// advances only when a star is hidden.
		/// </summary>
		int currIndex = 0;

		public bool PauseTimer = false;

		void Start()
		{

			Debug.Log("===>timer start");

			// Every level starts at three stars, and the value is lowered as thresholds pass.
			Player.Instance.currStarsAmount = 3;
            if(levelNumber != null)
            {
                levelNumber.text = string.Format(LocalizationManager.GetLocalizedString("game_txt_level"), Player.Instance.CurrentLevel);
                levelNumber.Commit();
            }
					// Without this coroutine levelTime never advances, and no star is ever hidden.
					StartCoroutine(IE_UpdateTimer());

		}

		public IEnumerator IE_UpdateTimer()
		{
            // With complexity 0 the coroutine returns at once, and the bar and filler stay in
            // their inactive state.
            if (PlayerProfile.I.data.ids[PlayerProfile.I.data.selectedId].complexity != 0)
            {

                Debug.Log("===>timer start IE_UpdateTimer");

                while (true)
                {
                    Debug.Log("===>timer start 2");
                    timeProgressFiller.SetActive(true);
                    Debug.Log("===>timer start 3");
                    timeProgress.gameObject.SetActive(true);
                    Debug.Log("===>timer start 4");
                    if (currIndex > 3)
                    {
                        Debug.Log("===>timer start 5");
                        currIndex = 0;
                    }

                    // Each tick waits 0.2 s but adds only 0.1 × gameTimeScale to levelTime. At a
                    // scale of 1, levelTime therefore grows by 1.0 over ten ticks, which take at
                    // least 2 s.
                    yield return new WaitForSeconds(0.2f);
                    Debug.Log("===>timer start 6");
                    Debug.Log("===>timer start 7");
                    float freezTime = 1f;
                    // The freeze boost stops the timer only on levels above 18.
                    if (BoostsManager.I.boosts[BoostsManager.BoostType.FreezeTime].isWorking && Player.I.CurrentLevel > 18)
                    {
                        freezTime = 0f;
                        Debug.Log("===>timer start 9 ");
                    }
                    else
                    {
                        Debug.Log("===>timer start 10 ");
                        freezTime = 1f;
                    }
                    float curDTime = 0.1f * AppTimer.Instance.gameTimeScale * freezTime; //спецкостыль сделан на 0.1сек

                    Debug.Log("===>timer start 8 " + curDTime);
                    // A pause zeroes the step, but the loop keeps running and re-activates the
                    // bar.
                    if(PauseTimer)
                    {
                        Debug.Log("===>timer start 11 ");
                        curDTime = 0f;
                    }
                    Debug.Log("===>timer start 12 ");
                    levelTime += curDTime;

                    // A zero threshold is replaced by 100 seconds before the star, alert and
                    // hide checks and progress division, which would otherwise divide by zero in
                    // segment 0.
                    if (TaskManager.Instance.endCodtitionAmount03 == 0)
                    {
                        Debug.Log("===>timer start kostil1 ");
                        TaskManager.Instance.endCodtitionAmount03 = 100;
                    }

                    if (TaskManager.Instance.endCodtitionAmount02 == 0)
                    {
                        Debug.Log("===>timer start kostil2 ");
                        TaskManager.Instance.endCodtitionAmount02 = 100;
                    }

                    if (TaskManager.Instance.endCodtitionAmount01 == 0)
                    {
                        Debug.Log("===>timer start kostil3 ");
                        TaskManager.Instance.endCodtitionAmount01 = 100;
                    }

                    // In this else-if chain at most one star animation starts per tick. For
                    // example, with a threshold of 60 and levelTime 55.1, 4.9 s remain, which is
                    // under 5, so the first animation plays.
                    if (isNeedAnimating[0] && offLevelTimeToAnim > TaskManager.Instance.endCodtitionAmount03 - levelTime)
                    {
                        Debug.Log("===>timer start anim ");
                        starsAnims[0].Play();
                        isNeedAnimating[0] = false;
                    }
                    else if (isNeedAnimating[1] && offLevelTimeToAnim > TaskManager.Instance.endCodtitionAmount02 - levelTime)
                    {
                        Debug.Log("===>timer start anim 2 ");
                        starsAnims[1].Play();
                        isNeedAnimating[1] = false;
                    }
                    else if (isNeedAnimating[2] && offLevelTimeToAnim > TaskManager.Instance.endCodtitionAmount01 - levelTime)
                    {
                        Debug.Log("===>timer start anim 3 ");
                        starsAnims[2].Play();
                        isNeedAnimating[2] = false;
                    }

                    // These alerts are separate ifs, so several can sound in the same tick. For
                    // example, 50 + 10 ≥ 60 fires the alert for a threshold of 60.
                    if (isNeedAlert[0] && levelTime + alertDelaySeconds >= TaskManager.I.endCodtitionAmount03)
                    {
                        Debug.Log("===>timer start audio 1 ");
                        isNeedAlert[0] = false;
                        AudioManager.I.PlaySound(AudioClipId.sound_clocking);
                    }
                    if (isNeedAlert[1] && levelTime + alertDelaySeconds >= TaskManager.I.endCodtitionAmount02)
                    {
                        Debug.Log("===>timer start audio 2 ");
                        isNeedAlert[1] = false;
                        AudioManager.I.PlaySound(AudioClipId.sound_clocking);
                    }
                    if (isNeedAlert[2] && levelTime + alertDelaySeconds >= TaskManager.I.endCodtitionAmount01)
                    {
                        Debug.Log("===>timer start audio 3 ");
                        isNeedAlert[2] = false;
                        AudioManager.I.PlaySound(AudioClipId.sound_clocking);
                    }

                    // At most one star is hidden per tick. Later thresholds that have already
                    // passed are handled on the following ticks, in order.
                    if (isNeedHidding[0] && levelTime >= TaskManager.Instance.endCodtitionAmount03 && _levelstart)
                    {
                        Debug.Log("===>timer start hide1 ");
                        Player.Instance.currStarsAmount = 2;
                        isNeedHidding[0] = false;
                        StartCoroutine(IE_HideStar(0));
                        currIndex = 1;
                    }
                    else if (isNeedHidding[1] && levelTime >= TaskManager.Instance.endCodtitionAmount02 && _levelstart)
                    {
                        Debug.Log("===>timer start hide2 ");
                        Player.Instance.currStarsAmount = 1;
                        isNeedHidding[1] = false;
                        StartCoroutine(IE_HideStar(1));
                        currIndex = 2;
                    }
                    else if (isNeedHidding[2] && levelTime >= TaskManager.Instance.endCodtitionAmount01 && _levelstart)
                    {
                        Debug.Log("===>timer start hide3 ");
                        Player.Instance.currStarsAmount = 0;
                        isNeedHidding[2] = false;
                        StartCoroutine(IE_HideStar(2));
                        currIndex = 3;
                    }

                    // The bar falls linearly inside each segment. For example, with threshold 03
                    // at 60 and levelTime 30, the value is 1 - 0.5 × 0.5 = 0.75. In segment 1,
                    // with threshold 02 at 90 and levelTime 75, it is 0.5 - 0.3 × 15/30 = 0.35.
                    if (currIndex == 0)
                    {
                        Debug.Log("===>timer start progress1 ");
                        timeProgress.Value = 1.0f - (1.0f - progressValue[0]) * (levelTime / TaskManager.Instance.endCodtitionAmount03);

                    }
                    else if (currIndex == 1)
                    {
                        Debug.Log("===>timer start progress2 ");
                        timeProgress.Value = progressValue[0] - (progressValue[0] - progressValue[1]) * (levelTime - TaskManager.Instance.endCodtitionAmount03) /
                            (TaskManager.Instance.endCodtitionAmount02 - TaskManager.Instance.endCodtitionAmount03);
                    }
                    else if (currIndex == 2)
                    {
                        Debug.Log("===>timer start progress3 ");
                        timeProgress.Value = progressValue[1] - (progressValue[1] - progressValue[2]) * (levelTime - TaskManager.Instance.endCodtitionAmount02) / 
                            (TaskManager.Instance.endCodtitionAmount01 - TaskManager.Instance.endCodtitionAmount02);
                    }
                    else if (currIndex == 3)
                    {
                        Debug.Log("===>timer start progress4 ");
                        timeProgress.Value = 0;
                    }
                }
            }
		}

		/// <summary>
		/// Hides the star immediately and moves the single shared hideEffect to the star's
		/// position, keeping the effect's own z. It plays the effect, waits until it stops plus 0.2
		/// s, then deactivates it. Two calls that overlap both move the same effect object.
		/// </summary>
		IEnumerator IE_HideStar(int index)
		{
			Debug.Log("===>timer hide stars ");
			stars[index].SetActive(false);

			hideEffectPos = stars[index].transform.localPosition;
			hideEffectPos.z = hideEffect.transform.localPosition.z;
			hideEffect.transform.localPosition = hideEffectPos;

			hideEffect.gameObject.SetActive(true);
			hideEffect.Play();

			while (hideEffect.isPlaying)
			{
				yield return 0;
			}

			yield return new WaitForSeconds(0.2f);
			hideEffect.gameObject.SetActive(false);
		}
	}
}

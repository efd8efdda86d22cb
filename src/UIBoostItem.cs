/*
 * Drives one boost button every frame from its BoostsManager state. An unavailable boost greys the
 * button and turns this component off. A working boost shows its remaining work time on a bar, and
 * a cooling boost fills the foreground and raises a line to show progress. The end of a cooldown
 * plays an effect and a sound once, and a click asks the manager to use the boost.
 */
using UnityEngine;

namespace TimeManagerEngine
{
    using Boost = BoostsManager.Boost;

	public class UIBoostItem : MonoBehaviour
	{
		public BoostsManager.BoostType boostType;

		public tk2dFilledSprite sprite_foreground;

		public tk2dBaseSprite sprite_background;
	
		public tk2dBaseSprite sprite_active;

		public tk2dUIProgressBar workTimeProgressBar;

		public tk2dBaseSprite sprite_coolDownLine;

		public float fill_minVal = 0.092f;

		public float fill_maxVal = 0.94f;

		public Vector3 coolDownLine_minPos = new Vector3(0f, -69.6f, -0.7f);

		public Vector3 coolDownLine_maxPos = new Vector3(0f, 19.0f, -0.7f);

		Vector3 effectSpawnLocalPos = new Vector3(0f, 30f, -5f);

		public Boost boost
		{
            // This is null until the manager's boost table exists, and Update does nothing until
            // then.
            get { return BoostsManager.I.boosts == null ? null : BoostsManager.I.boosts[boostType]; }
		}

		void Update()
		{
            if (boost == null) return;

            if (!boost.isAvailable)
            {
                workTimeProgressBar.gameObject.SetActive(false);
                sprite_active.gameObject.SetActive(false);
                sprite_coolDownLine.gameObject.SetActive(false);
                sprite_background.gameObject.SetActive(true);
                sprite_background.color = new Color(0.5f, 0.5f, 0.5f);
                sprite_foreground.gameObject.SetActive(false);

                // Disabling stops Update, so the button keeps its greyed look until something
                // enables the component again.
                enabled = false;
                return;
            }
            else if (sprite_coolDownLine.gameObject.activeSelf && boost.isReadyToUse)
            {
                OnBoostCooldownComplete();
            }

			sprite_active.gameObject.SetActive(boost.isWorking);
			workTimeProgressBar.gameObject.SetActive(boost.isWorking);
			sprite_background.gameObject.SetActive(!boost.isWorking);
			sprite_foreground.gameObject.SetActive(!boost.isWorking);
			sprite_coolDownLine.gameObject.SetActive(!boost.isReadyToUse && !boost.isWorking);

			if (!boost.isReadyToUse && !boost.isWorking)
			{
				// fillVal is the fraction of cooldown that has elapsed. With 15 of 60 s remaining
				// it is 0.75, which maps to 0.75 × 0.848 + 0.092 ≈ 0.728 in the sprite's usable
				// fill range. The line's y moves from -69.6 to about -3.15.
				float fillVal = 1f - boost.RemainingCooldownTime / BoostsManager.BoostCooldownTime[boostType];
				sprite_foreground.fillValue = fillVal * (fill_maxVal - fill_minVal) + fill_minVal;
				// A fully elapsed cooldown is drawn as a completely filled sprite rather than
				// stopping at 0.94.
				if (Mathf.Approximately(fillVal, 1f)) sprite_foreground.fillValue = 1f;
				sprite_foreground.Build();

				sprite_coolDownLine.transform.localPosition = fillVal * (coolDownLine_maxPos - coolDownLine_minPos) + coolDownLine_minPos;
			}

			if (boost.isWorking)
			{
				// This is the fraction of work time left, falling from 1 to 0 while the boost
				// runs.
				float progressVal = boost.remainingWorkTime / BoostsManager.BoostWorkTime[boostType];
				workTimeProgressBar.Value = progressVal;
			}

        }

		void OnBoostCooldownComplete()
		{
			EffectManager.I.CreateEffect(EffectType.kEffect_BoostAvailable, transform.position + effectSpawnLocalPos);
			AudioManager.I.PlaySound(AudioClipId.sound_bonus_ready);
        }

		void OnClick()
		{
			BoostsManager.I.UseBoost(boostType);
		}

    }
}

/*
 * Shows a work timer as a "mm:ss" label and the elapsed share of the work as an image fill amount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TimeManagerEngine
{
	public class WorkPanel : MonoBehaviour
	{
		[SerializeField]
		private tk2dTextMesh timerLabel;

		[SerializeField]
		private Image imageFill;

		public void UpdateTimer(TimeSpan t)
		{
			// One second is added to the displayed seconds, so 1 min 4.5 s shows "01:05". Hours
			// are not shown.
			this.timerLabel.text = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds + 1);
		}

		public void UpdateFill(float fullTimeSec, float elapsedTimeSec)
		{
			// If elapsed time is zero or negative, the fill is empty. Otherwise, 30 s of 120 gives
			// a fill of 0.25.
			if (elapsedTimeSec > 0f)
			{
				this.imageFill.fillAmount = elapsedTimeSec / fullTimeSec;
				return;
			}
			this.imageFill.fillAmount = 0f;
		}
	}
}

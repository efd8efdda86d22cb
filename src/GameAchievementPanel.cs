/*
 * Shows a trophy's localized title for showTime seconds and then hides it. IsAnimate is true while
 * the panel is shown.
 */
using System.Collections;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Shows a trophy just earned for a few seconds.
    /// </summary>
    public class GameAchievementPanel : MonoBehaviour
    {
        public GameObject panel;

        public tk2dTextMesh titleLabel;

        public float showTime = 3f;

        public bool IsAnimate { get; private set; }

        public void Show(AchievementType type)
        {
            StartCoroutine(Showing(type));
        }

        private IEnumerator Showing(AchievementType type)
        {
            // Set first so callers can tell that the panel is busy for the whole showing.
            IsAnimate = true;
            string title;
            string body;
            GameConsts.GetTrophieStrings(type, out title, out body);
            titleLabel.text = LocalizationManager.GetLocalizedString(title);
            titleLabel.Commit();
            panel.SetActive(true);
            yield return new WaitForSeconds(showTime);
            panel.SetActive(false);
            IsAnimate = false;
        }
    }
}

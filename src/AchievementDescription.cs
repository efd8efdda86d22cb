/*
 * Shows one shared popup describing an achievement. An AchievementElement passes itself and an
 * offset direction to Show, which loads the title and body strings for its type, localizes them
 * and places the panel next to the element before activating it. Hide only deactivates the panel.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class AchievementDescription : wqLocalSingletonBehaviour<AchievementDescription>
	{
		private const float ACHIEVEMENT_DESCRIPTION_Y_OFFSET = 180;

		public tk2dTextMesh titleLabel;

		public tk2dTextMesh bodyLabel;

		public GameObject panel;

		private Vector3 targetPos = Vector3.zero;

		private string strTitle = string.Empty;

		private string strBody = string.Empty;

		public void Show(AchievementElement targetObj, float offsetDirection)
		{
			GameConsts.GetTrophieStrings(targetObj.type, out strTitle, out strBody);
			titleLabel.text = LocalizationManager.GetLocalizedString(strTitle);
			titleLabel.Commit();
			bodyLabel.text = LocalizationManager.GetLocalizedString(strBody);

            // Replaces the "(0" placeholder in the text with the collected amount; thousands
            // commas are added only when the localized text already uses commas.
            if (targetObj.type == AchievementType.TakeResource1000)
            {
                string str = Player.I.AmountResourcesCollected.ToString();
                if(str.Length > 3 && bodyLabel.text.Contains(","))
                {
                    // Invariant culture keeps the separator a comma whatever the device locale, so
                    // 12345 becomes "12,345".
                    str = Player.I.AmountResourcesCollected.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
                }
                bodyLabel.text = bodyLabel.text.Replace("(0", "(" + str);
            }

            bodyLabel.Commit();

			targetPos = targetObj.transform.position;
			// The popup keeps its own depth and takes only x and y from the element.
			targetPos.z = transform.position.z;

			// With offsetDirection 1 the popup sits 180 units above the element, and with -1 it
			// sits 180 units below.
			targetPos.y += offsetDirection * ACHIEVEMENT_DESCRIPTION_Y_OFFSET;

			transform.position = targetPos;
			panel.SetActive(true);
		}

		public void Hide()
		{
			panel.SetActive(false);
		}
	}
}

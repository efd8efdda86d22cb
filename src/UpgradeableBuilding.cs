/*
 * Shows an upgrade marker on a building that can be upgraded when it starts. While the marker is
 * shown, it switches between the enough- and not-enough-resources sprites each time the player's
 * resources change.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class UpgradeableBuilding : MonoBehaviour
	{
		[SerializeField]
		private tk2dSprite upgradeableIcon;

		private BaseBuilding curBuilding;

		private void Start()
		{
			this.curBuilding = base.GetComponent<BaseBuilding>();
			// Without a BaseBuilding the icon keeps its scene state and no event is subscribed.
			if (this.curBuilding == null)
			{
				return;
			}

            // Upgrade availability is checked only once, here. A building that becomes upgradeable
            // later gets no marker.
            ActionType action = GameLogicManager.I.GetAvailableAction(this.curBuilding, true);
            if (action != ActionType.Act_Obj_Upgrade)
            {
				this.upgradeableIcon.gameObject.SetActive(false);
			}
			else
			{
				this.upgradeableIcon.gameObject.SetActive(true);
                Player.I.event_resourcesAmountChanged += this.UpdateIcon;
                this.UpdateIcon(Player.I.ResourcesHave);
			}
		}

		private void UpdateIcon(ResourcesAmount amount)
		{
            this.upgradeableIcon.SetSprite(GameLogicManager.I.CheckIfActionCanBeDone(ActionType.Act_Obj_Upgrade, this.curBuilding) ? "building_enough_resources_to_upgrade" : "building_not_enough_resources_to_upgrade");

		}

		private void OnDestroy()
		{
            // Removing the handler stops the player's resource event from calling into a destroyed
            // building.
            if (Player.I != null)
			{
                Player.I.event_resourcesAmountChanged -= this.UpdateIcon;
			}
		}
	}
}

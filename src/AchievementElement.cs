/*
 * Shows one trophy icon for an achievement type and opens or closes the shared description popup
 * on press and release. The sprite is picked from the atlas by type, with the "_dis" variant used
 * while the player has not earned it. The icon refreshes when the object is enabled and when Init
 * assigns a new type.
 */
using UnityEngine;

namespace TimeManagerEngine
{
	public class AchievementElement : MonoBehaviour
	{
		public AchievementType type;

		public tk2dSpriteCollectionData trophieAtlas;

		public tk2dBaseSprite trophieSprite;

		/// <summary>
		/// This is a sign passed to the popup: positive places it above the icon, negative below.
		/// </summary>
		public float offsetDirection = 1f;

		private string suffix = string.Empty;

		/// <summary>
		/// Refreshing on every enable keeps the icon in step with achievements earned while it was
		/// hidden.
		/// </summary>
		private void OnEnable()
		{
			UpdateGraphics();
		}

		/// <summary>
		/// Init is for icons created at runtime; the type is set before the refresh so the right
		/// sprite is chosen.
		/// </summary>
		public void Init(AchievementType val)
		{
			type = val;
			UpdateGraphics();
		}

		/// <summary>
		/// Pressing shows the popup and releasing hides it, so the description stays visible only
		/// while the button is held.
		/// </summary>
		public void OnButtonAchievement_Down()
		{
			AchievementDescription.Instance.Show(this, offsetDirection);
		}

		public void OnButtonAchievement_Up()
		{
			AchievementDescription.Instance.Hide();
		}

		private void UpdateGraphics()
		{
			suffix = string.Empty;
			// The achievements array is indexed by the enum's numeric value. A count below 1 means
			// not earned and selects the greyed variant, for example "prorab_dis".
			if (Player.Instance.achievements[(int)type] < 1)
			{
				suffix = "_dis";
			}
			// A type with no case here leaves whatever sprite the icon already had.
			switch (type)
			{
			case AchievementType.Expert01:
				trophieSprite.SetSprite(trophieAtlas, "zolotaya_dolina_zarei" + suffix);
				break;
			case AchievementType.Expert02:
				trophieSprite.SetSprite(trophieAtlas, "zolotoi_oazis" + suffix);
				break;
			case AchievementType.Expert03:
				trophieSprite.SetSprite(trophieAtlas, "zolotoi_ostrov" + suffix);
				break;
			case AchievementType.Expert04:
				trophieSprite.SetSprite(trophieAtlas, "zolotye_jungle" + suffix);
				break;
			case AchievementType.ExpertSE:
				trophieSprite.SetSprite(trophieAtlas, "zoloto_imperyi" + suffix);
				break;
			case AchievementType.Worker:
				trophieSprite.SetSprite(trophieAtlas, "prorab" + suffix);
				break;
			case AchievementType.Gremlin5:
				trophieSprite.SetSprite(trophieAtlas, "straz" + suffix);
				break;
			case AchievementType.OpenedChest20:
				trophieSprite.SetSprite(trophieAtlas, "opytniy_vzlomshik" + suffix);
				break;
			case AchievementType.AllLevelResource99:
				trophieSprite.SetSprite(trophieAtlas, "vse_po_99" + suffix);
				break;
			case AchievementType.RestoreBridge20:
				trophieSprite.SetSprite(trophieAtlas, "mostostroitel" + suffix);
				break;
			case AchievementType.TakeResource1000:
				trophieSprite.SetSprite(trophieAtlas, "velikiy_sobiretel" + suffix);
				break;
			case AchievementType.Ciclop:
				trophieSprite.SetSprite(trophieAtlas, "master_chistih_dorog" + suffix);
				break;
			case AchievementType.Builder:
				trophieSprite.SetSprite(trophieAtlas, "nastoyashiy_stroitel" + suffix);
				break;
			case AchievementType.Mummy:
				trophieSprite.SetSprite(trophieAtlas, "lubitel_chistih_dorog" + suffix);
				break;
			case AchievementType.AllTrophies:
				trophieSprite.SetSprite(trophieAtlas, "pobeditel_po_zizni" + suffix);
				break;
			}
		}
	}
}

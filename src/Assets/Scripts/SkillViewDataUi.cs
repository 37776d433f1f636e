/*
 * Renders one skill row for a card: the name with its weapon attribute, the description, the
 * current level against the cap, the charge time and, for super skills, a text colour by type.
 * Initialize picks the slot's level and attribute from fixed six-entry arrays. The getters expose
 * the card, skill, slot and level so SkillViewUi can open the level-up dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Sentai
{
	public class SkillViewDataUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text levelText;
		[SerializeField]
		private Text chargeTimeText;
		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Button levelUpButton;
		[SerializeField]
		private Text superSkill;
		[SerializeField]
		private Image superSkillFrame;


		private UserCardDto selectCard;
		private MSkill skillData;
		private int skillIndex;
		private int skillLevel;

		public UserCardDto SelectCard
		{
			get
			{
				return selectCard;
			}
		}

		public MSkill SkillData
		{
			get
			{
				return skillData;
			}
		}

		public int SkillIndex
		{
			get
			{
				return skillIndex;
			}
		}

		public int SkillLevel
		{
			get
			{
				return skillLevel;
			}
		}

		public void Initialize(UserCardDto card, MSkill skill, int index)
		{
			selectCard = card;
			skillData = skill;
			skillIndex = index;

			string[] splittedSkillLevel = skill.skillLevelIds.Split(',');

			int limitLevel = skill.limitLevel;
			// Slot index 0–3 selects the basic skills and 4–5 the super skills. An index outside
			// 0–5 throws.
			int[] setLevels = { card.tUserCard.bsLevel1, card.tUserCard.bsLevel2, card.tUserCard.bsLevel3, card.tUserCard.bsLevel4, card.tUserCard.ssLevel1, card.tUserCard.ssLevel2 };
			int[] setAttributeID = { card.mCard.bswAttribute1 ,card.mCard.bswAttribute2, card.mCard.bswAttribute3, card.mCard.bswAttribute4, card.mCard.sswAttribute1, card.mCard.sswAttribute2};

			nameText.text = skillData.name + Weapon.getAttributeName((Weapon.Attribute)setAttributeID[index], "【", "】");
			descriptionText.text = skillData.description;

			// At or above the cap, the row shows MAX and the level-up button is disabled. Below
			// the cap it shows text such as "2/5" and the button is enabled.
			if (setLevels[index] >= limitLevel)
			{
				levelText.text = "MAX";
				levelUpButton.interactable = false;
			}
			else
			{
				skillLevel = setLevels[index];
				levelText.text = setLevels[index].ToString() + "/" + limitLevel;
				levelUpButton.interactable = true;
			}

			if (chargeTimeText != null)
			{
				chargeTimeText.text = Skill.getChargeTime(skill, setLevels[index]).ToString();
			}

			// スーパースキルの色替え
			if (superSkill != null)
			{
				// skillData.type is shifted down by one before the cast. Types that map to none of
				// the four listed colours keep the text's current colour.
				CardFrameAccessor.SSType ssType = (CardFrameAccessor.SSType)skillData.type - 1;
				switch (ssType)
				{
					case CardFrameAccessor.SSType.Blue:
						superSkill.color = Color.blue;
						break;
					case CardFrameAccessor.SSType.Green:
						superSkill.color = Color.green;
						break;
					case CardFrameAccessor.SSType.Red:
						superSkill.color = Color.red;
						break;
					case CardFrameAccessor.SSType.Yellow:
						superSkill.color = Color.yellow;
						break;
				}
			}

		}
	}
}

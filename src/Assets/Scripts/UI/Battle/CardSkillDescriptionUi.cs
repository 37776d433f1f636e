/*
 * Shows one selectable skill slot. Init stores the card, skill and charge and clears selection.
 * SetChargeTime, SetEnable and SetSelect then update the counter, the button with its cover, and
 * the frame separately.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// スキル選択の1枠(スキル名・説明・残りチャージ)
	/// </summary>
	public class CardSkillDescriptionUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Text chargeTimeText;
		[SerializeField]
		private Button button;
		[SerializeField]
		private GameObject selectFrame;
		[SerializeField]
		private GameObject disableCover;

		public UserCardDto Card { get; private set; }
		public MSkill Skill { get; private set; }
		public int ChargeTime { get; private set; }

		public void Init(UserCardDto card, MSkill skill, int chargeTime)
		{
			Card = card;
			Skill = skill;
			nameText.text = skill != null ? skill.name : string.Empty;
			descriptionText.text = skill != null ? skill.description : string.Empty;
			// Charge is applied before selection is cleared; a null skill leaves both texts empty.
			SetChargeTime(chargeTime);
			SetSelect(false);
		}

		/// <summary>
		/// 使えるまでの残りチャージ。0以下なら表示しない
		/// </summary>
		public void SetChargeTime(int chargeTime)
		{
			ChargeTime = chargeTime;
			chargeTimeText.gameObject.SetActive(chargeTime > 0);
			// Charge 2, for example, shows "2"; charge 0 or below hides the text object.
			chargeTimeText.text = chargeTime.ToString();
		}

		public void SetEnable(bool enable)
		{
			button.interactable = enable;
			disableCover.SetActive(!enable);
		}

		public void SetSelect(bool select)
		{
			selectFrame.SetActive(select);
		}
	}
}

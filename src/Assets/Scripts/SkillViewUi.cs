/*
 * Builds the scrollable skill list for a card. It looks up the card's four basic and two super
 * skills in master data, replaces earlier rows with one instance per skill found, and opens
 * SkillLevelUpDialog from a row. After a level-up, the dialog's callback closes it, reloads the
 * card from DeckManager and rebuilds the whole list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Sentai
{
	public class SkillViewUi : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject dispArea;
		[SerializeField]
		private GameObject chargeTimePrefab;
		[SerializeField]
		private GameObject emblemPrefab;
		[SerializeField]
		private ScrollRect scrollRect;
		[SerializeField]
		private SkillLevelUpDialog skillLevelUpDialog;

		[SerializeField]
		private MSkill[] skill;
		[SerializeField]
		private MSkill[] ssSkill;

		private UserCardDto selectCard;
		private List<GameObject> addSkillInfo = new List<GameObject>();

		public void Initialize(UserCardDto card)
		{
			selectCard = card;
			// The templates are deactivated, and each clone is activated after it is created.
			chargeTimePrefab.SetActive(false);
			emblemPrefab.SetActive(false);

			skill = new MSkill[]{ MasterDataSkill.GetSKillData(card.mCard.bsid1),
				MasterDataSkill.GetSKillData(card.mCard.bsid2),
				MasterDataSkill.GetSKillData(card.mCard.bsid3),
				MasterDataSkill.GetSKillData(card.mCard.bsid4)};
			ssSkill = new MSkill[]{ 
				MasterDataSkill.GetSKillData(card.mCard.ssid1),
				MasterDataSkill.GetSKillData(card.mCard.ssid2)
			};

			// 破棄
			for (int i = 0; i < addSkillInfo.Count; ++i)
			{
				// Earlier rows are destroyed before rebuilding, so repeated calls, such as after a
				// level-up, do not duplicate them.
				Destroy(addSkillInfo[i]);
			}
			addSkillInfo.Clear();

			for (int i = 0; i < skill.Length; ++i)
			{
				if (skill[i] != null)
				{
					// 表示領域に追記する
					GameObject gameObject = GameObject.Instantiate(chargeTimePrefab);
					gameObject.transform.SetParent(dispArea.transform);
					// SetParent keeps the world transform, so the scale is reset to one under the
					// list.
					gameObject.transform.localScale = Vector3.one;
					gameObject.SetActive(true);

					SkillViewDataUi viewUi = gameObject.GetComponent<SkillViewDataUi>();
					viewUi.Initialize(card, skill[i], i);

					addSkillInfo.Add(gameObject);
				}
			}

			for (int i = 0; i < ssSkill.Length; ++i)
			{
				if (ssSkill[i] != null)
				{
					// 表示領域に追記する
					GameObject gameObject = GameObject.Instantiate(emblemPrefab);
					gameObject.transform.SetParent(dispArea.transform);
					gameObject.transform.localScale = Vector3.one;
					gameObject.SetActive(true);

					SkillViewDataUi viewUi = gameObject.GetComponent<SkillViewDataUi>();
					// Super skills get slots 4 + i. A missing skill leaves a gap in the rows but
					// not in the slot numbers.
					viewUi.Initialize(card, ssSkill[i], 4 + i);

					addSkillInfo.Add(gameObject);
				}
			}

			InitScroll();
		}

		// 値の初期化
		public void InitScroll()
		{
			// A vertical normalized position of 1 scrolls to the top.
			scrollRect.verticalNormalizedPosition = 1f;
		}

		/// <summary>
		/// スキルレベルの増加に利用
		/// </summary>
		public void OnClickSkillLevelUp(SkillViewDataUi data)
		{

			if (skillLevelUpDialog != null)
			{
				skillLevelUpDialog.Initialize(data.SelectCard, data.SkillData, data.SkillIndex, data.SkillLevel, this.OnLevelUpAfter);
				AtomSoundManager.PlaySe(SeCue.button_touch);
			}
			else
			{
				Debug.LogError("スキルレベルアップダイアログが登録されていない。");
			}
		}

		public void OnLevelUpAfter()
		{
			skillLevelUpDialog.CloseDialog();

			// Reloads the card by its cid, so the rebuilt rows show the new skill level.
			selectCard = DeckManager.GetUserCardDataFromId(selectCard.mCard.cid);
			Initialize(selectCard);
		}
	}
}

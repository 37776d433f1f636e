/*
 * Fills the result panel for a newly drawn card that did not merge. InitNormalResult writes the
 * name, level and four stats. It then destroys the skill rows spawned by the previous call and
 * clones one charge-time template per base skill and one emblem template per special skill under
 * dispArea. The clones are tracked in addSkillInfo so that the next call or DeleteSkillProduct can
 * remove them. The templates themselves are kept inactive so only the clones are visible.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
	public class GetCardNormalResultUi : CustomMonoBehaviour
	{
		[SerializeField]
		private RectTransform resultWindow;

		[SerializeField]
		private RectTransform messageWindow;

		[SerializeField]
		private Animator resultAnim;

		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text levelText;

		[SerializeField]
		private Text attackText;

		[SerializeField]
		private Text defenceText;

		[SerializeField]
		private Text speedText;

		[SerializeField]
		private Text hpText;

		[SerializeField]
		private GameObject dispArea;
		[SerializeField]
		private GameObject chargeTimePrefab;
		[SerializeField]
		private GameObject emblemPrefab;

		/// <summary>
		/// Master data for the base skills of the last initialised card; null entries mean no skill
		/// in that slot.
		/// </summary>
		private MSkill[] skill;

		/// <summary>
		/// Master data for the special skills of the last initialised card.
		/// </summary>
		private MSkill[] ssSkill;

		/// <summary>
		/// Clones owned by this component; they are destroyed in DeleteSkillProduct.
		/// </summary>
		private List<GameObject> addSkillInfo = new List<GameObject>();
	

		public void InitNormalResult( UserCardDto afterUserCardDto, UserCardDto beforeUserCardDto = null)
		{
			bool isBeforeCardDto = (beforeUserCardDto != null);
			// Shows the before card when one is passed, otherwise the after card.
			UserCardDto card = isBeforeCardDto ? beforeUserCardDto : afterUserCardDto;

			ResultClose();

			string rareName = string.Empty;
			switch (card.mCard.rarity)
			{
				case 1:
					rareName = "【N】";
					break;
				case 2:
					rareName = "【N+】";
					break;
				case 3:
					rareName = "【R】";
					break;
				case 4:
					rareName = "【H】";
					break;
				case 5:
					rareName = "【L】";
					break;
				case 6:
					rareName = "【V】";
					break;
				default:
					break;
			}
			nameText.text = rareName  + card.mCard.name + "（No." + card.mCard.cardNo + "）";

			if (levelText != null)
			{
				levelText.text = card.tUserCard.level.ToString ();
			}

			attackText.text = CardParam.atk (card).ToString();
			defenceText.text = CardParam.def(card).ToString();
			speedText.text = CardParam.spd (card).ToString();
			hpText.text = CardParam.hp (card).ToString();

			DeleteSkillProduct ();

			skill = new MSkill[]{
				MasterDataSkill.GetSKillData (card.mCard.bsid1),
				MasterDataSkill.GetSKillData (card.mCard.bsid2),
				MasterDataSkill.GetSKillData (card.mCard.bsid3),
				MasterDataSkill.GetSKillData (card.mCard.bsid4)
			};
			ssSkill = new MSkill[] {
				MasterDataSkill.GetSKillData (card.mCard.ssid1),
				MasterDataSkill.GetSKillData (card.mCard.ssid2)
			};

			int[] skillLevel = new int[]{
				card.tUserCard.bsLevel1,
				card.tUserCard.bsLevel2,
				card.tUserCard.bsLevel3,
				card.tUserCard.bsLevel4,
				card.tUserCard.ssLevel1,
				card.tUserCard.ssLevel2
			};

			// The templates are hidden so only the clones, which are activated explicitly below,
			// appear.
			chargeTimePrefab.SetActive(false);
			emblemPrefab.SetActive(false);

			//BS表記
			for (int i=0; i<skill.Length; i++) {
				bool isBsSkill = skill [i] != null;
				if (isBsSkill) {
					// The clone is parented under dispArea. Its scale is then reset to one and its
					// local z to zero so it sits flat in the layout.
					GameObject skillView = GameObject.Instantiate (chargeTimePrefab) as GameObject;
					skillView.transform.SetParent (dispArea.transform);
					skillView.transform.localScale = Vector3.one;
					Vector3 pos = skillView.transform.localPosition;
					pos.z = 0f;
					skillView.transform.localPosition = pos;
					skillView.SetActive (true);
					SkillViewDataUi skillData = skillView.GetComponent<SkillViewDataUi> ();
					// i is the slot within its own array, so base skills get 0 to 3 and special
					// skills get 0 to 1.
					skillData.Initialize (card, skill [i], i);

					addSkillInfo.Add (skillView);
				}
			}
			//SS表記
			for (int i = 0; i < ssSkill.Length; i++) {
				bool isSsSkill = ssSkill [i] != null;
				if (isSsSkill) {
					GameObject skillView = GameObject.Instantiate (emblemPrefab) as GameObject;
					skillView.transform.SetParent (dispArea.transform);
					skillView.transform.localScale = Vector3.one;
					Vector3 pos = skillView.transform.localPosition;
					pos.z = 0f;
					skillView.transform.localPosition = pos;
					skillView.SetActive (true);
					SkillViewDataUi skillData = skillView.GetComponent<SkillViewDataUi> ();
					skillData.Initialize (card, ssSkill [i], i);

					addSkillInfo.Add (skillView);
				}
			}
		}

		public void InitFusionResult(UserCardDto card, UserCardDto beforeUserCardDto = null)
		{
			
		}

		public void ResultOpen()
		{
			gameObject.SetActive(true);
			messageWindow.gameObject.SetActive(true);
		}

		/// <summary>
		/// Hides both windows; the fusion panel's ResultClose hides only the message window.
		/// </summary>
		public void ResultClose()
		{
			resultWindow.gameObject.SetActive(false);
			messageWindow.gameObject.SetActive(false);
		}

		public void ResultSameCardAnimPlay()
		{
			resultAnim.Play ("SameCardFusionAnim");
		}

		public void ResultAnimStop()
		{
			resultAnim.Stop ();
		}


		//スキル表記の破棄
		public void DeleteSkillProduct ()
		{
			// With no dispArea the method returns early and the list is kept as is.
			if (dispArea == null) {
				return;
			}
			for (int i = 0; i < addSkillInfo.Count; i++) {
				
				Destroy (addSkillInfo [i].gameObject);	
			}
			// Clearing after destroying stops later calls from destroying the same objects again.
			addSkillInfo.Clear ();
		}
	}
}

/*
 * Fills and controls the result panel shown when a drawn card merged into a card the player
 * already owned. InitFusionResult reads the before and after card data of a DrawnCardDto, writes
 * the name line, and compares skill levels, limit-break counts and coin and mana amounts to decide
 * which sub-panels are active. It hides the message window first, so ResultOpen has to be called
 * afterwards to show it. The remaining methods play the same-card animator state and a flash tween
 * that runs forward and then back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class GetCardFusionResultUi : CustomMonoBehaviour
	{

		[SerializeField]
		private RectTransform fusionResultWindow;

		[SerializeField]
		private RectTransform messageWindow;

		[SerializeField]
		private Animator resultAnim;

		[SerializeField]
		private uTools.uTweenAlpha flashTween;

		[SerializeField]
		private Text nameText;


		[SerializeField]
		private GameObject limitBreakObject;

		[SerializeField]
		private Text limitBreak;

		[SerializeField]
		private Text limitBreakBeforeLv;

		[SerializeField]
		private Text limitBreakAfterLv;

		[SerializeField]
		private GameObject coinObject;

		[SerializeField]
		private Text premiumCoinText;

		[SerializeField]
		private Text premiumCoinRealityText;

		[SerializeField]
		private GameObject manaObject;

		[SerializeField]
		private Text manaText;

		//############ Skill関連 ############

		///<summary>
		///スキルフレーム.
		///</summary>
		[SerializeField]
		private GameObject skillFrame;

		///<summary>
		///スキルレベルアップ表記.
		///</summary>
		[SerializeField]
		private Text skillLevelUpText;

		///<summary>
		///現在のスキルのレベル.
		///</summary>
		[SerializeField]
		private Text currentSkillLevelText;

		///<summary>
		///スキルレベルの最大値.
		///</summary>
		[SerializeField]
		private Text maxSkillLevelText;


		///<summary>
		///カード情報、リザルト情報の初期化.
		///</summary>
		public void InitFusionResult(DrawnCardDto dCard)
		{
			UserCardDto afterCardDto = dCard.afterUserCardDto;

			UserCardDto beforeCardDto = dCard.beforeUserCardDto;
			bool isBeforeCardDto = (beforeCardDto != null);
			// The name line uses the before card when one exists, otherwise the after card.
			UserCardDto card = isBeforeCardDto ? beforeCardDto : afterCardDto;

			ResultClose();

			// Rarity 1 to 6 maps to a bracketed tag, and any other value leaves the tag empty. For
			// example, rarity 3, name "X" and cardNo 12 give "【R】X（No.12）".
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
			nameText.text = rareName + card.mCard.name + "（No." + card.mCard.cardNo + "）";

			//スキルの情報更新
			MSkill[] skills = new MSkill[]{
				MasterDataSkill.GetSKillData (card.mCard.bsid1),
				MasterDataSkill.GetSKillData (card.mCard.bsid2),
				MasterDataSkill.GetSKillData (card.mCard.bsid3),
				MasterDataSkill.GetSKillData (card.mCard.bsid4),
				MasterDataSkill.GetSKillData (card.mCard.ssid1),
				MasterDataSkill.GetSKillData (card.mCard.ssid2)
			};

			// Both level arrays follow the order of skills (four base skills, then two special
			// skills), so index i refers to the same skill in all three arrays.
			int[] afterSkillLevel = new int[]{
				afterCardDto.tUserCard.bsLevel1,
				afterCardDto.tUserCard.bsLevel2,
				afterCardDto.tUserCard.bsLevel3,
				afterCardDto.tUserCard.bsLevel4,
				afterCardDto.tUserCard.ssLevel1,
				afterCardDto.tUserCard.ssLevel2
			};

			int[] beforeSkillLevel = new int[]{
				beforeCardDto.tUserCard.bsLevel1,
				beforeCardDto.tUserCard.bsLevel2,
				beforeCardDto.tUserCard.bsLevel3,
				beforeCardDto.tUserCard.bsLevel4,
				beforeCardDto.tUserCard.ssLevel1,
				beforeCardDto.tUserCard.ssLevel2
			};

			// The frame shows only the first skill whose level rose, and the loop breaks there. A
			// null skill or an unchanged level hides the frame and the loop moves on, so with no
			// level-up the frame ends hidden. Example: levels before {1,2,…} and after {1,3,…}
			// show skill 1 with "3" and its limitLevel.
			for (int i = 0; i < skills.Length; i++) {
				if (skills [i] != null) {
					skillFrame.SetActive(false);
					if (afterSkillLevel [i] > beforeSkillLevel [i]) {
						skillFrame.SetActive(true);
						skillLevelUpText.text = skills [i].name;
						currentSkillLevelText.text = afterSkillLevel [i].ToString();
						maxSkillLevelText.text = skills [i].limitLevel.ToString();
						break;
					}
				} else {
					skillFrame.SetActive(false);
				}
			}

			//突破数、レベル上昇
			if (limitBreak != null)
			{
				
				// This panel appears only when the after count exceeds the before count. The
				// "before" level is the after card's limit level minus one, so a CalcLimitLevel of
				// 50 shows 49 → 50.
				if(beforeCardDto.limitBreakQuantity < afterCardDto.limitBreakQuantity)
				{
					limitBreakObject.SetActive(true);
					limitBreak.text = afterCardDto.limitBreakQuantity.ToString();
					limitBreakBeforeLv.text = (CardParam.CalcLimitLevel(afterCardDto) - 1).ToString();
					limitBreakAfterLv.text = CardParam.CalcLimitLevel(afterCardDto).ToString();
				}
				else
				{
					limitBreakObject.SetActive(false);
				}
			}
			
			//プレミアムコイン
			if(dCard.coinQuantity > 0)
			{
				coinObject.SetActive(true);
				if(premiumCoinText != null)
				{
					// The coin reality label reuses the rarity tag built above.
					premiumCoinRealityText.text = rareName;
					premiumCoinText.text = "x" + dCard.coinQuantity.ToString();
				}
			}
			else
			{
				coinObject.SetActive(false);
			}

			//マナ処理
			if(premiumCoinText != null)
			{
				if(dCard.manaQuantity > 0)
				{
					manaObject.SetActive(true);
					manaText.text = dCard.manaQuantity.ToString();
				}
				else
				{
					manaObject.SetActive(false);
				}
			}
		}
			

		/// <summary>
		/// Activates both this object and the message window that InitFusionResult closed.
		/// </summary>
		public void ResultOpen()
		{
			gameObject.SetActive(true);
			messageWindow.gameObject.SetActive(true);
		}

		public void ResultClose()
		{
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
			
		/// <summary>
		/// Each call gives one forward-then-back flash. The finish listener removes every listener
		/// before playing in reverse, so the reverse run's own finish does not start another cycle.
		/// </summary>
		public void FusionFlashAnimPlay()
		{
			flashTween.Play (uTools.PlayDirection.Forward);
			flashTween.onFinished.AddListener (() => {
				
				flashTween.onFinished.RemoveAllListeners();
				
				flashTween.Play (uTools.PlayDirection.Reverse);
			});

		}
	}
}

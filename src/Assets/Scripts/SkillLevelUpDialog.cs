/*
 * Shows one skill's per-level effects and the V star and mana cost of raising it. On confirmation
 * it checks the player's amounts and asks DeckManager to upgrade the skill. Initialize stores the
 * card, the skill slot and an after-level-up callback, then opens the dialog.
 * OnClickSkillLevelUpExec checks the amounts captured there, and OnClickSkillLevelUpExecComplete
 * runs the callback and shows a success message with a sound.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
	public class SkillLevelUpDialog : BaseDialogUi
	{
		[SerializeField]
		private GameObject dialogBase;
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text playerStarText;
		[SerializeField]
		private Text useStarText;

		[SerializeField]
		private Text playerManaText;
		[SerializeField]
		private Text useManaText;

		[SerializeField]
		private GameObject[] SkillEffectObject;

		[SerializeField]
		private Button levelUpButton;

		// 色
		[SerializeField]
		private Color skillDefaultColor;



		public System.Action OnClickCloseEvent;

		private System.Action OnLevelUpAfterEvent;

		private UserCardDto selectCard;
		private MSkill selectSkill;
		private int skillIndex;

		private int useVStar;
		private int playerVStar;

		private int useMana;
		private int playerMana;

		public void Initialize(UserCardDto card, MSkill skill, int index, int nowSkillLevel, System.Action levelUpAfter)
		{
			selectCard = card;
			selectSkill = skill;
			skillIndex = index;

			OnLevelUpAfterEvent = levelUpAfter;

			nameText.text = skill.name;

			List<int> skillLevelIds = new List<int>();
			// skillLevelIds is a comma-separated list with one id per level above 1. int.Parse
			// throws on any non-numeric part.
			var splittedSkillLevel = skill.skillLevelIds.Split(',');

			for (int i = 0; i < splittedSkillLevel.Length; ++i)
			{
				skillLevelIds.Add(int.Parse(splittedSkillLevel[i]));
			}

			int limitLevel = skill.limitLevel;

			for (int i = 0; i < SkillEffectObject.Length; i++)
			{
				SkillEffectObject[i].SetActive(false);
			}
			// Row i shows level i + 2, so with limitLevel 4, rows 0 to 2 show Lv2 to Lv4. Both
			// skillLevelIds and SkillEffectObject need at least limitLevel − 1 entries. Levels at
			// or below nowSkillLevel use skillDefaultColor, and higher ones are gray.
			for (int i = 0; i < limitLevel - 1; i++)
			{
				var setLevel = i + 2;
				MSkillLevel skillLevelData = MasterDataSkillLevel.GetSkillLevelData(skillLevelIds[i]);
				if (skillLevelData != null)
				{
					SkillEffectObject[i].SetActive(true);
					GameObject lvText = SkillEffectObject[i].transform.FindChild("LvText").gameObject;
					lvText.GetComponent<Text>().text = "Lv" + setLevel;
					GameObject effectText = SkillEffectObject[i].transform.FindChild("EffectText").gameObject;
					effectText.GetComponent<Text>().text = skillLevelData.description;
					lvText.GetComponent<Text>().color = (setLevel <= nowSkillLevel) ? skillDefaultColor : Color.gray;
					effectText.GetComponent<Text>().color = (setLevel <= nowSkillLevel) ? skillDefaultColor : Color.gray;
				}
			}

			useVStar = TextManager.GetExternalConstText("SkullLevelUpUseVStar", 1);
			useStarText.text = useVStar.ToString();

			// Player amounts are captured here and not re-read, so the checks in
			// OnClickSkillLevelUpExec compare against the values shown in the dialog.
			playerVStar = PlayerManager.VStar;
			playerStarText.text = "/" + playerVStar.ToString();

			useMana = TextManager.GetExternalConstText("SkullLevelUpUseMana", 50);
			useManaText.text = useMana.ToString();

			playerMana = PlayerManager.UserInfo.manaQuantity;
			playerManaText.text = "/" + playerMana.ToString();

			OpenDialog();
		}

		public void OnClickClose()
		{
			if (OnClickCloseEvent != null)
			{
				OnClickCloseEvent();
			}
		}

		public void OnClickSkillLevelUpExec()
		{
			// Vスターの判定
			if (playerVStar < useVStar)
			{
				SystemDialog.OpenDialogOneButton("確認", TextManager.GetExternalConstText("SkillLevelVStar", "Vスターが足りません"), () =>
					{
						SystemDialog.CloseDialog();
					});
				return;
			}

			// Vマナの判定
			if (playerMana < useMana)
			{
				SystemDialog.OpenDialogOneButton("確認", TextManager.GetExternalConstText("SkillLevelVMana", "Vマナが足りません"), () =>
					{
						SystemDialog.CloseDialog();
					});
				return;
			}

			// skillIndex 0–3 maps to the basic skill levels and 4–5 to the super skill levels,
			// matching the slots SkillViewUi assigns.
			string[] deckLabelData = { "bsLevel1", "bsLevel2", "bsLevel3", "bsLevel4", "ssLevel1", "ssLevel2" };

			DeckManager.UpgradeSkill(selectCard, deckLabelData[skillIndex], this.OnClickSkillLevelUpExecComplete);
		}

		public void OnClickSkillLevelUpExecComplete()
		{
			// Level Up成功時処理
			if (OnLevelUpAfterEvent != null)
			{
				// The callback runs before the success message. When no callback was given, no
				// message or sound follows either.
				OnLevelUpAfterEvent();
				SystemDialog.OpenDialogOneButton("確認", TextManager.GetExternalConstText("SkillLevelUp", "スキルレベルが上がりました"), () =>
					{
						SystemDialog.CloseDialog();
					});
				AtomSoundManager.PlaySe(SeCue.strengthen_skilllvup);
			}
		}
	}
}

/*
 * Shows a stage's details: title, description and difficulty stars. When the stage carries boss
 * JSON, it also shows the boss's name, level, shortened special-skill text and combined power,
 * plus a warning when the current deck looks too weak. When a StageDetailBossModel is passed in,
 * Initialize starts its model load and clears isBossModelLoad until the load's callback sets it
 * again; OnClickConfirm and OnClickClose ignore clicks while it is false. Close removes the boss
 * model directly, while Confirm registers the removal on the dialog's close event before raising
 * OnClickConfirmEvent. Initialize also runs a one-time tutorial for one stage, tracked by a server
 * flag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Sentai;

public class StageDetailDialogUi : BaseDialogUi
{
	[SerializeField]
	Text titleText;

	[SerializeField]
	GameObject difficultyStar;

	[SerializeField]
	GameObject explainTextField;
	[SerializeField]
	Text explainText;

	[SerializeField]
	GameObject specialBuffTextField;
	[SerializeField]
	Text specialBuffText;

	[SerializeField]
	GameObject bossStatuswindow;
	[SerializeField]
	Text bossNameText;
	[SerializeField]
	Text bossLvText;
	[SerializeField]
	Text bossSSNameText;
	[SerializeField]
	Text bossSSEffectText;

	[SerializeField]
	Button closeButton;
	[SerializeField]
	Button okConfirmButton;

	[SerializeField]
	NumberSetting bossPower;

	[SerializeField]
	GameObject warningDialog;

	[SerializeField]
	WindowTweenUi windowTweenUi;

	long id = 0;
	public long Id
	{
		get
		{
			return id;
		}
	}

    // 受け取ったステージID
    int stageId = -1;
    public int StageId
    {
        get { return stageId; }
    }

	public Action OnClickConfirmEvent;
	public void OnClickConfirm()
	{
		// モデルが処理中の為丸める
		if (!isBossModelLoad)
		{
			return;
		}

		AtomSoundManager.PlaySe(SeCue.button_touch);

		if (OnClickConfirmEvent != null)
		{
			// The model is removed when the dialog closes, not now; with no subscriber, a confirm
			// only plays the sound.
			OnDialogCloseEvent += () =>
			{
				if (bossModel != null)
				{
					bossModel.RemoveBossModel();
				}
			};
			OnClickConfirmEvent();
		}
	}

	public Action<string, bool> OnLoadBossModel;

	public void Initialize(MStage stageData, StageDetailBossModel bossModel = null)
	{
        stageId = stageData.stageId;
		// Set true first, so the dialog accepts clicks when there is no boss or no model loader.
		isBossModelLoad = true;

		titleText.text = stageData.name;

		if (stageData.description.Length > 0)
		{
			explainTextField.SetActive(true);
			explainText.text = stageData.description;
		}
		else
		{
			explainTextField.SetActive(false);
		}

		//現在の特殊効果が決まっていないため非表示
		specialBuffTextField.SetActive(false);
		int star = stageData.level;
		// Stars are the children of difficultyStar in order; e.g. level 3 with five children shows
		// the first three and hides the last two, and a level above the child count shows them
		// all.
		foreach (Transform obj in difficultyStar.transform)
		{
			bool isDraw = star > 0;
			obj.gameObject.SetActive(isDraw);
			star--;
		}

		Debug.Log(stageData.bossInfo);
		//ボスの情報を表示
		BossData _bossData = JsonUtility.DeserializeJson<BossData>(stageData.bossInfo);
		// Without boss data, the status window and the warning are left as they were.
		if (_bossData != null)
		{
			if (bossStatuswindow != null)
			{
				bossStatuswindow.SetActive(true);
			}

			//カードデータ
			MCard card = MasterDataCard.GetCardData(_bossData.cid);
			UserCardDto userData = MasterDataCard.GetUserCardData(card.strCid);
			MCharacter chara = userData.mCharacter;

			//所持スキルデータ
			MSkill[] skillDatas = {
				MasterDataSkill.GetSKillData(card.bsid1),
				MasterDataSkill.GetSKillData(card.bsid2),
				MasterDataSkill.GetSKillData(card.bsid3),
				MasterDataSkill.GetSKillData(card.bsid4),
				MasterDataSkill.GetSKillData(card.ssid1),
				MasterDataSkill.GetSKillData(card.ssid2)
			};

			// The displayed name is the card's, not the name in the JSON.
			bossNameText.text = card.name;
			bossLvText.text = _bossData.level.ToString();

			// スキル情報
			bossSSNameText.text = skillDatas[4] != null ? skillDatas[4].name : string.Empty;
			string ssText = skillDatas[4] != null ? skillDatas[4].description : string.Empty;
			// Long text is cut to 29 characters plus an ellipsis; e.g. 40 characters become the
			// first 29 followed by "…", and text of exactly 30 characters is cut too.
			if (ssText.Length >= 30) {
				ssText = ssText.Remove(29);
				ssText += "…";
			}
			bossSSEffectText.text = ssText;

			if (bossModel != null)
			{
				// Clicks are blocked from here until the load finishes.
				isBossModelLoad = false;
				this.bossModel = bossModel;
				// ボスのモデルを表示
				string modelName = chara.model;
				// The male motion is always loaded.
				bool isMale = true;
				bossModel.CreateBossModel(modelName, isMale, () =>
				{
					isBossModelLoad = true;
				});
			}
			else
			{
				isBossModelLoad = true;
			}

			// ボスの戦闘力
			int testNum = 0;
			// Power is the plain sum of the boss card's attack, defence and speed.
			testNum += CardParam.atk(userData);
			testNum += CardParam.def(userData);
			testNum += CardParam.spd(userData);
			bossPower.Setup(testNum);

			// ボスダメージ試算計算
			// ボスは指定したレベルのattack,HPで計算する
			List<UserCardDto> currentCards = DeckManager.GetCurrentDeck();

			// The player side uses the deck's average HP and average defence, both computed with
			// integer division.
			int playerHP = 0;
			int playerDef = 0;
			for (int i = 0, iMax = currentCards.Count; i < iMax; i++)
			{
				playerHP += CardParam.hp(currentCards[i]);
				playerDef += CardParam.def(currentCards[i]);
			}
			playerHP /= currentCards.Count;
			playerDef /= currentCards.Count;
			float borderValue = TextManager.GetExternalConstText("BOSS_DETAIL_WARNING", 2);
			int bossAtk = CardParam.atk(userData);
			// Warns when borderValue hits of bossAtk minus half the average defence would use up
			// the average HP. E.g. with HP 1000, defence 200 and border 2, bossAtk 300 gives 1000
			// - 2*(300-100) = 600 and no warning, while bossAtk 700 gives 1000 - 1200 = -200 and a
			// warning.
			if (playerHP - borderValue * (bossAtk - playerDef / 2) <= 0)
			{
				// The warning is shown only here, and OnClickWarningDialog hides it.
				warningDialog.SetActive(true);
			}


		}


		windowTweenUi.WindowTween();

		// ServerData.Get returns false while the flag is unset; the flag is requested before the
		// tutorial starts, so the check fails once the server holds it.
		if (stageData.stageId == 21002 && !ServerData.Get<bool>("Tutorial_21002", false))
		{
			//未開放時ToolTipを実行
			ServerData.RequestAddData("Tutorial_21002", true, () => { });
			TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialNextLevelStage, null);
		}

	}


	public void OnClickClose()
	{
		// モデルが処理中の為丸める
		if (!isBossModelLoad)
		{
			return;
		}

		AtomSoundManager.PlaySe(SeCue.button_cancel);

		if (bossModel != null)
		{
			bossModel.RemoveBossModel();
		}
		CloseDialog();
	}

	/// <summary>
	/// False while a boss model is loading; Initialize and the load's finish callback set it to
	/// true.
	/// </summary>
	bool isBossModelLoad;
	StageDetailBossModel bossModel;

	public void OnClickWarningDialog()
	{
		warningDialog.SetActive(false);
	}

}

/*
 * Shows a row of battle skill slots, keeps one slot highlighted as the current choice, and reveals
 * a description panel while a slot is held. Init fills every slot from skill IDs and charge times
 * and selects the first ready skill. SelectSkill moves the highlight and reports the index through
 * the callback stored by Init. The button handlers only flip the press flag and the timers; Update
 * turns those into showing the panel after discriptionTime of holding, or hiding it once the erase
 * countdown runs out. Init must run before any button handler, because SelectSkill invokes the
 * stored callback without a null check.
 */
using System;
using UnityEngine;
using Sentai;

public class SkillSelectUi : CustomMonoBehaviour
{
	[SerializeField]
	CardSkillDescriptionUi[]battleSkillNameUi;
	[SerializeField]
	GameObject battleSkillDescriptionUi;

	/// <summary>
	/// Slot that is currently highlighted; SelectSkill clears the highlight at this index before it
	/// sets the new one.
	/// </summary>
	public int selectIndex { get; private set; }
	/// <summary>
	/// Slot currently held down, or -1 once the press ends; Init sets it to 0.
	/// </summary>
	public int pressIndex { get; private set; }

	[SerializeField]
	private bool buttonPressFlag = false;
	[SerializeField]
	private float buttonPressTime = 0.0f;
	[SerializeField]
	private float discriptionTime;
	[SerializeField]
	private float discriptionEraseTimeCount;
	[SerializeField]
	private float discriptionEraseMaxTime = 2.0f;

	private Action<int> selectCallback;

	void Update()
	{
		if (buttonPressFlag)
		{
			//ボタン押し続けていたらタイマーを進める
			buttonPressTime += Time.deltaTime;
			// The timer has no cap, so once the threshold is passed, SetActive(true) repeats every
			// frame while the slot is held.
			if( buttonPressTime >= discriptionTime )
			{
				if (battleSkillDescriptionUi)
				{
					battleSkillDescriptionUi.SetActive(true);
				}
			}
		}
		else
		{
			//ボタンから指を離したら説明が消えるまでのタイマー
			if (discriptionEraseTimeCount <= 0)
			{
				// At or below zero the panel is deactivated, and this repeats every frame while
				// nothing is held.
				battleSkillDescriptionUi.SetActive(false);
			}
			else
			{
				// With the default 2.0 the panel stays for about two seconds after release, which
				// overlaps the one-second fade started by OnButtonUp.
				discriptionEraseTimeCount -= Time.deltaTime;
			}
		}
	}

	public bool IsActive()
	{
		// activeSelf reads this object's own flag, so it stays true even when a parent is
		// inactive.
		return gameObject.activeSelf;
	}

	/// <summary>
	/// スキルの選択肢を表示
	/// </summary>
	/// <param name="skillId">スキルID</param>
	/// <param name="selectCallback">選択した時に返すコールバック</param>
	public void Init(int[] skillId, int[] skillChargeTime, Action<int> selectCallback)
	{
		// Resetting to 0 matters because the SelectSkill call at the end clears the highlight on
		// slot 0 before it highlights the chosen slot.
		this.selectIndex = 0;
		this.pressIndex = 0;

		gameObject.SetActive(true);
		battleSkillDescriptionUi.SetActive(false);
		this.selectCallback = selectCallback;

		int selectedIndex = -1;

		// skillId and skillChargeTime must have at least as many entries as there are slots,
		// because both are read by slot index.
		for (int i = 0; i < this.battleSkillNameUi.Length; i++)
		{
			MSkill skilldata = MasterDataSkill.GetSKillData(skillId[i]);
			battleSkillNameUi[i].Init(null, skilldata, skillChargeTime[i]);

			if (skilldata != null)
			{
				// A slot is ready when its charge time after Init is zero or less; only ready
				// slots are enabled.
				if (battleSkillNameUi[i].ChargeTime <= 0)
				{
					battleSkillNameUi[i].SetEnable(true);

					if (selectedIndex == -1)
					{
						// E.g. slot 0 has no skill, slot 1 is charging and slot 2 is ready:
						// selectedIndex becomes 2, and later ready slots don't replace it.
						selectedIndex = i;
					}
				}
				else
				{
					battleSkillNameUi[i].SetEnable(false);
				}
			}
			else
			{
				battleSkillNameUi[i].SetEnable(false);
			}
		}

		// If no slot is ready, nothing is highlighted and the callback isn't called during Init.
		if (selectedIndex != -1)
		{
			SelectSkill(selectedIndex);
		}
	}

	/// <summary>
	/// スキルを選択肢した時に呼ぶ
	/// </summary>
	/// <param name="select">選択したスキルの位置</param>
	public void SelectSkill(int select)
	{
		// Empty or charging slots are ignored, which leaves the highlight and selectIndex
		// unchanged and skips the callback.
		if (battleSkillNameUi[select].Skill == null)
		{
			return;
		}

		if (battleSkillNameUi[select].ChargeTime > 0)
		{
			return;
		}

		// Because the old highlight is cleared first, selecting the slot that is already selected
		// leaves it highlighted.
		battleSkillNameUi[this.selectIndex].SetSelect(false);
		battleSkillNameUi[select].SetSelect(true);

		this.selectIndex = select;

		// The callback fires each time a ready slot is selected, including when the current slot
		// is selected again.
		this.selectCallback(select);
	}

	/// <summary>
	/// ボタンが押された時に呼ぶ
	/// </summary>
	/// <param name="select">選択したスキルの位置</param>
	public void OnButtonDown(int select)
	{
		// Only empty slots are rejected here; a charging slot still plays the sound and starts the
		// hold timer, so its description can appear even though SelectSkill refuses it.
		if (battleSkillNameUi[select].Skill == null)
		{
			return;
		}

		//ボタンを押した時SE
		AtomSoundManager.PlaySe(SeCue.button_touch);


		this.buttonPressFlag = true;
		this.buttonPressTime = 0;
		var alpha = battleSkillDescriptionUi.GetComponent<uTools.uTweenAlpha>();
		// Zero duration snaps the panel's alpha back at once and cancels any fade-out left over
		// from an earlier release.
		alpha.duration = 0;
		alpha.Play(uTools.PlayDirection.Reverse);
		
		this.pressIndex = select;

		// 選択した情報を引いて取得。
		battleSkillNameUi[select].SetChargeTime(battleSkillNameUi[select].ChargeTime);

		// Selection happens on press, not on release, so the callback fires as soon as a ready
		// slot is touched.
		SelectSkill(select);
	}

	/// <summary>
	/// ボタンを離した時に呼ぶ
	/// </summary>
	/// <param name="select">選択したスキルの位置</param>
	public void OnButtonUp(int select)
	{
		// A release without a matching press, including one after OnButtonExit, is ignored and
		// doesn't restart the countdown or the fade.
		if (buttonPressFlag == false)
		{
			return;
		}
		// Starts the countdown that Update uses to hide the panel, while the tween fades it out
		// over one second.
		discriptionEraseTimeCount = discriptionEraseMaxTime;
		var alpha = battleSkillDescriptionUi.GetComponent<uTools.uTweenAlpha>();
		alpha.duration = 1f;
		alpha.Play(uTools.PlayDirection.Forward);

		this.buttonPressFlag = false;
		this.pressIndex = -1;
	}

	/// <summary>
	/// ボタンの範囲から指が外れた時
	/// </summary>
	/// <param name="select"></param>
	public void OnButtonExit(int select)
	{
		// 説明がある時は実体を発動させない。
		// UpButtonにはコライダが付いてないため、親のButtonが発動を担当。
		// ButtonのUpは親のButton感知エリアを抜けたときrelease出来ないので、こちらでキャンセル操作。
		// ButtonのCancelは親のButton感知エリアを抜けたときキャンセルを受け付けてくれないので、こちらでキャンセル操作。
		buttonPressFlag = false;
		// Unlike OnButtonUp, this starts no countdown and no fade, so Update hides the panel once
		// any countdown left from an earlier release runs out, or on the next frame if none is
		// left.
		this.pressIndex = -1;
		return;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// An inactive object gets no Update calls, so the description timers stay frozen until
		// Init activates the object again.
		gameObject.SetActive(false);
	}


}

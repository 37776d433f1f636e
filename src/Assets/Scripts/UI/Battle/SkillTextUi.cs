/*
 * Plays the cut-in banner for a special skill: it fills in the unit name, skill name and
 * explanation, and picks the art and flare colour by side. PlaySkillTextBox stores a finish
 * callback, blocks card dealing under the "skillText" key and starts the banner animation from its
 * first frame. FinishAnimation undoes those steps, refreshes card navigation, reopens dealing
 * under the same key and then runs the callback. CloseSkillTextBox only deactivates the object, so
 * only FinishAnimation lifts the dealing block.
 */
using UnityEngine;
using uTools;
using System;
using UnityEngine.UI;
using Sentai;

public class SkillTextUi : CustomMonoBehaviour
{
	[SerializeField]
	CanvasGroup group;
	[SerializeField]
	Animator anim;

	[SerializeField]
	Text unitNameText, skillNameText, skillExplanationText;
	[SerializeField]
	Image textImage, kimiImage, tekiImage;

	[SerializeField]
	Sprite[] textSprits;

	[SerializeField]
	Image flareImage;
	[SerializeField]
	Color[] flareColors;

	[SerializeField]
	Image bg;

	/// <summary>
	/// True from PlaySkillTextBox until FinishAnimation.
	/// </summary>
	bool isPlayingAnim;

	public bool IsPlayingAnim {
		get {
			return isPlayingAnim;
		}
	}

	Action finishEvent;

	public void PlaySkillTextBox(MCard card, string skillName, string explanation, bool isPlayer, Action finishEvent)
	{
		this.finishEvent = finishEvent;
		bg.enabled = true;

		gameObject.SetActive(true);

		unitNameText.text = card.name;
		skillNameText.text = skillName;
		skillExplanationText.text = explanation;

		// The art is chosen from the card's first special skill, not from the skillName argument.
		MSkill skill = MasterDataSkill.GetSKillData(card.ssid1);

		if(isPlayer) {
			AtomSoundManager.PlaySe(SeCue.battle_flash);
			// Skill types start at 1, so type 1 uses the first sprite and colour and type 2 uses
			// the second.
			textImage.sprite = textSprits[skill.type - 1];
			flareImage.material.color = flareColors[skill.type - 1];
		}
		else {
			AtomSoundManager.PlaySe(SeCue.Enemy_Effect_Production);
			// Enemy banners always use entry 1, the same art that a player skill of type 2 gets.
			textImage.sprite = textSprits[1];
			flareImage.material.color = flareColors[1];
		}
		kimiImage.gameObject.SetActive(isPlayer);
		tekiImage.gameObject.SetActive(!isPlayer);

		isPlayingAnim = true;
		// Dealing stays disabled until FinishAnimation passes the same key back.
		HandsUi.EnableDealCard(false, "skillText");

		// Playing layer 0 from normalized time 0 restarts the animation even if it is mid-play.
		anim.Play("SuperSkill_Anim", 0, 0);

		group.alpha = 1.0f;
	}

	public void FinishAnimation()
	{
		group.alpha = 0f;

		bg.enabled = false;

		isPlayingAnim = false;
		HandsUi.UpdateCardNavigation();
		HandsUi.EnableDealCard(true, "skillText");

		if (this.finishEvent != null)
		{
			// Runs last, after the banner is hidden and card dealing is restored.
			this.finishEvent();
		}
	}

	public void CloseSkillTextBox()
	{
		gameObject.SetActive(false);
	}
}

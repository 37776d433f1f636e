/*
 * Routes the power-up selection screen's four buttons to scene changes, and each handler plays the
 * cancel sound first. Initialize only sets up the UI and loads the common sound sheet. The event
 * handlers are attached in OnEnable and detached in OnDisable.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Sentai
{
public class PowerupSelectManager : SingletonMonoBehaviour<PowerupSelectManager>, SceneInitializer
{
	[SerializeField]
	private PowerupSelectUi ui;

	private bool isComplete;

	IEnumerator SceneInitializer.Initialize()
	{
		this.ui.Initialize();
		AtomSoundManager.LoadSe(SeCueSheet.Common, true);
		yield break;
	}

	IEnumerator SceneInitializer.OnStart()
	{
		yield break;
	}

	private void Complete()
	{
		this.isComplete = true;
	}

	private void OnEnable()
	{
		this.ui.OnClickCloseEvent += new Action(this.OnClickClose);
		this.ui.OnClickLegendiaEvent += new Action(this.OnClickLegendia);
		this.ui.OnClickSentaiEvent += new Action(this.OnClickSentai);
		this.ui.OnClickDeckEvent += new Action(this.OnClickDeck);
	}

	private void OnDisable()
	{
		this.ui.OnClickCloseEvent -= new Action(this.OnClickClose);
		this.ui.OnClickLegendiaEvent -= new Action(this.OnClickLegendia);
		this.ui.OnClickSentaiEvent -= new Action(this.OnClickSentai);
		this.ui.OnClickDeckEvent -= new Action(this.OnClickDeck);
	}

	private void OnClickClose()
	{
		AtomSoundManager.PlaySe(SeCue.button_cancel);
		SceneChangeManager.SceneChange(SceneID.PowerupSelect, SceneID.Home);
	}

	private void OnClickLegendia()
	{
		AtomSoundManager.PlaySe(SeCue.button_cancel);
		// Clears the card filter and the add-deck mode so the check scene does not inherit them
		// from an earlier screen.
		SceneChangeManager.FilterUserCard = null;
		SceneChangeManager.AddDeckFlag = false;
		SceneChangeManager.SceneChange(SceneID.PowerupSelect, SceneID.LegendiaCheck);
	}

	private void OnClickSentai()
	{
		AtomSoundManager.PlaySe(SeCue.button_cancel);
		// Naming this scene as the filter return target lets the selection scene come back here.
		SceneChangeManager.FilterReturnScene = SceneID.PowerupSelect;
		SceneChangeManager.SceneChange(SceneID.PowerupSelect, SceneID.MyCardSentaiSelect);
	}

	private void OnClickDeck()
	{
		AtomSoundManager.PlaySe(SeCue.button_cancel);
		SceneChangeManager.SceneChange(SceneID.PowerupSelect, SceneID.DeckList);
	}
}
}

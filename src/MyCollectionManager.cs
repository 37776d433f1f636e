/*
 * Runs the collection scene: it loads hero power from the server, builds the collection UI, and
 * then turns the UI's close, card and dia buttons into scene changes. Each handler sets shared
 * SceneChangeManager fields around its SceneChange call so the next scene knows its mode and where
 * to return.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class MyCollectionManager : SingletonMonoBehaviour<MyCollectionManager>, SceneInitializer
{
	[SerializeField]
	private MyCollectionUi ui;

	[SerializeField]
	private WindowTweenUi windowTweenUi;

	private bool backKeyStart;

	private bool isPushBackKey;

	/// <summary>
	/// Hero power must be loaded before ui.Initialize, because the UI reads PlayerManager.HeroPower
	/// for its hero power number and its bonus text.
	/// </summary>
	IEnumerator SceneInitializer.Initialize()
	{
		this.backKeyStart = false;
		bool isLoading = true;
		RequestQueuePack pack = Api.CreateReqeustQueuePack(delegate
		{
			isLoading = false;
		}, null);
		PlayerManager.LoadHeroPower(pack);
		Api.StartReqeustQueuePack(pack);
		while (isLoading)
		{
			yield return 0;
		}
		yield return this.ui.Initialize();
		AtomSoundManager.LoadSe(SeCueSheet.Common, true);
		yield break;
	}

	IEnumerator SceneInitializer.OnStart()
	{
		// Back key handling only becomes active once the scene has started, not while it is
		// loading.
		this.backKeyStart = true;
		this.windowTweenUi.WindowTween();
		yield break;
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void BackKeyInput()
	{
		if (!this.backKeyStart)
		{
			return;
		}
		if (SystemDialog.IsOpen)
		{
			return;
		}
		if (Input.GetKey(KeyCode.Escape))
		{
			if (!this.isPushBackKey)
			{
				this.OnClickBack();
				this.isPushBackKey = true;
			}
		}
		else
		{
			this.isPushBackKey = false;
		}
	}

	private void OnEnable()
	{
		this.ui.OnClickCloseEvent += new Action(this.OnClickBack);
		this.ui.OnClickVCardEvent += new Action(this.OnClickVCard);
		this.ui.OnClickDiaEvent += new Action(this.OnClickDia);
	}

	private void OnDisable()
	{
		this.ui.OnClickCloseEvent -= new Action(this.OnClickBack);
		this.ui.OnClickVCardEvent -= new Action(this.OnClickVCard);
		this.ui.OnClickDiaEvent -= new Action(this.OnClickDia);
	}

	private void OnClickBack()
	{
		SceneChangeManager.SceneChange(SceneID.MyCollection, SceneID.Home);
		SceneChangeManager.AddDeckFlag = true;
	}

	private void OnClickVCard()
	{
		// Clearing AddDeckFlag and naming this scene as the return target lets the card selection
		// scene come back to the collection.
		SceneChangeManager.AddDeckFlag = false;
		SceneChangeManager.FilterReturnScene = SceneID.MyCollection;
		SceneChangeManager.SceneChange(SceneID.MyCollection, SceneID.MyCardSentaiSelect);
	}

	private void OnClickDia()
	{
		SceneChangeManager.AddDeckFlag = false;
		SceneChangeManager.LegendiaCheckReturnScene = SceneID.MyCollection;
		// These fields are set before SceneChange so the check scene can read its type, selected
		// id and return scene.
		SceneChangeManager.LegendiaCheckSceneType = 1;
		SceneChangeManager.SelectLegendiaId = 0L;
		SceneChangeManager.SceneChange(SceneID.MyCollection, SceneID.LegendiaCheck);
	}
}
}

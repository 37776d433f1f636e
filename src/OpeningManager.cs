/*
 * Drives the opening scene into the tutorial. Initialize may turn on SmartBeat from a master
 * constant, loads user info, and then either opens the name dialog or adds the starter deck. After
 * the server accepts a name, the dialog closes and the same deck step runs. Once the deck is
 * added, NextTutorialScene picks the first unfinished tutorial step from server-stored flags and
 * changes to that scene, or to Home when every step is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class OpeningManager : SingletonMonoBehaviour<OpeningManager>, SceneInitializer
{
	[SerializeField]
	private OpeningUi ui;

	[SerializeField]
	private NameInputDialog nameInputDialog;

	[SerializeField]
	private AddDeckDialog addDeckDialog;

	[SerializeField]
	private NonAddDeckDialog nonAddDeckDialog;

	[SerializeField]
	private GameObject backgroundImage;

	IEnumerator SceneInitializer.Initialize()
	{
		bool isLoading = true;
		// SmartBeat is enabled only when the constant exists and its value is exactly "enable".
		MExternalConst strConst = MasterDataExternalConst.GetExternalConstData("SmartBeat");
		if (strConst != null && strConst.value.Equals("enable"))
		{
			SmartBeat.SmartBeat.enable();
		}
		AtomSoundManager.LoadSe(SeCueSheet.Common, true);
		RequestQueuePack pack = Api.CreateReqeustQueuePack(delegate
		{
			isLoading = false;
		}, null);
		PlayerManager.LoadUserInfo(pack);
		Api.StartReqeustQueuePack(pack);
		while (isLoading)
		{
			yield return 0;
		}
		string name = PlayerManager.UserInfo.name;
		// The name dialog appears only when the Movie2 step is recorded as done and the user has
		// no name. Every other case goes straight to adding the first deck.
		bool isTutorial = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Movie2, false);
		if (isTutorial && name == string.Empty)
		{
			this.nameInputDialog.OpenDialog();
		}
		else
		{
			yield return base.StartCoroutine(this.AddFirstDeck());
		}
		yield break;
	}

	IEnumerator SceneInitializer.OnStart()
	{
		yield break;
	}

	private void OnEnable()
	{
		this.nameInputDialog.OnClickOkEvent += new Action(this.OnNameInputDialogOk);
		this.nameInputDialog.OnDialogCloseComplateEvent += new Action(this.OnNameInputDialogClose);
		this.addDeckDialog.OnDialogCloseComplateEvent += new Action(this.OnDialogCloseComplate);
		this.nonAddDeckDialog.OnDialogCloseComplateEvent += new Action(this.OnDialogCloseComplate);
	}

	private void OnDisable()
	{
		this.nameInputDialog.OnClickOkEvent -= new Action(this.OnNameInputDialogOk);
		this.nameInputDialog.OnDialogCloseComplateEvent -= new Action(this.OnNameInputDialogClose);
		this.addDeckDialog.OnDialogCloseComplateEvent -= new Action(this.OnDialogCloseComplate);
		this.nonAddDeckDialog.OnDialogCloseComplateEvent -= new Action(this.OnDialogCloseComplate);
	}

	public void OnNameInputDialogOk()
	{
		// The name request runs asynchronously, and OnReqeustUserNameComplate continues the flow
		// when it finishes.
		PlayerManager.ReqeustUserName(this.nameInputDialog.InputName, new Action(this.OnReqeustUserNameComplate));
	}

	public void OnReqeustUserNameComplate()
	{
		this.nameInputDialog.CloseDialog();
		base.StartCoroutine(this.AddFirstDeck());
	}

	public void OnNameInputDialogClose()
	{
	}

	/// <summary>
	/// Requests a deck with the two fixed ids and yields until the callback fires. That callback
	/// starts AddDeckComplate as a separate coroutine, so this one can finish before the next scene
	/// is chosen.
	/// </summary>
	public IEnumerator AddFirstDeck()
	{
		bool isLoading = true;
		DeckManager.AddDeck(201, delegate
		{
			isLoading = false;
			base.StartCoroutine(this.AddDeckComplate());
		}, 202);
		while (isLoading)
		{
			yield return 0;
		}
		yield break;
	}

	/// <summary>
	/// Does nothing when no new deck record was produced. Otherwise it hides the background and
	/// waits at frame ends until any scene change in progress is over, so the next SceneChange is
	/// not issued during a transition.
	/// </summary>
	public IEnumerator AddDeckComplate()
	{
		if (DeckManager.NewDackDto != null)
		{
			this.backgroundImage.SetActive(false);
			while (SceneManager.ChangingScene)
			{
				yield return new WaitForEndOfFrame();
			}
			// Both branches end in NextTutorialScene. The else branch reaches it through
			// OnDialogCloseComplate and StartTutorial.
			if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageEnd_1))
			{
				this.NextTutorialScene();
			}
			else
			{
				this.OnDialogCloseComplate();
			}
		}
		yield break;
	}

	/// <summary>
	/// Checks the tutorial flags in a fixed order (Movie1, Stage1_1, Stage1_2, Gasha, DeckEdit,
	/// CardLevelup, Stage1_3, Movie2), acts on the first one not yet set, and returns at once. For
	/// example, with Movie1 and Stage1_1 set but Stage1_2 not, it loads tutorial stage 2's ids,
	/// marks the battle as a tutorial and changes to Battle once the battle request returns.
	/// </summary>
	private void NextTutorialScene()
	{
		bool flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Movie1, false);
		if (!flag)
		{
			// Movie steps register the stage's production file and the scene that follows it, then
			// go to the cut scene once the battle request returns. They leave the deck index and
			// the wars pattern as they are.
			SceneChangeManager.CurrentStageIndex = TutorialManager.TutorialStageId_Movie1;
			MStage stageData = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
			CutSceneEventManager.SetEvent(stageData.productionFile, SceneID.Battle);
			BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, delegate
			{
				SceneChangeManager.SceneChange(SceneID.Opening, SceneID.CutSceneEvent);
			}, null);
			return;
		}
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Stage1_1, false);
		if (!flag)
		{
			MStage stageData2 = MasterDataStage.GetStageData(TutorialManager.TutorialStageId_1);
			SceneChangeManager.CurrentStageIndex = stageData2.stageId;
			SceneChangeManager.CurrentDeckIndex = stageData2.deckId;
			SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
			BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, delegate
			{
				SceneChangeManager.SceneChange(SceneID.Opening, SceneID.Battle);
			}, null);
			return;
		}
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Stage1_2, false);
		if (!flag)
		{
			MStage stageData3 = MasterDataStage.GetStageData(TutorialManager.TutorialStageId_2);
			SceneChangeManager.CurrentStageIndex = stageData3.stageId;
			SceneChangeManager.CurrentDeckIndex = stageData3.deckId;
			SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
			BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, delegate
			{
				SceneChangeManager.SceneChange(SceneID.Opening, SceneID.Battle);
			}, null);
			return;
		}
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Gasha, false);
		if (!flag)
		{
			SceneChangeManager.gashaSeriesID = TutorialManager.TutorialGashaId;
			SceneChangeManager.SceneChange(SceneID.Opening, SceneID.Gasha);
			return;
		}
		// DeckEdit and CardLevelup both use tutorial stage 3 and go to DeckBrowse without a battle
		// request.
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.DeckEdit, false);
		if (!flag)
		{
			MStage stageData4 = MasterDataStage.GetStageData(TutorialManager.TutorialStageId_3);
			SceneChangeManager.CurrentStageIndex = stageData4.stageId;
			SceneChangeManager.CurrentDeckIndex = stageData4.deckId;
			SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
			SceneChangeManager.SceneChange(SceneID.Opening, SceneID.DeckBrowse);
			return;
		}
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.CardLevelup, false);
		if (!flag)
		{
			MStage stageData5 = MasterDataStage.GetStageData(TutorialManager.TutorialStageId_3);
			SceneChangeManager.CurrentStageIndex = stageData5.stageId;
			SceneChangeManager.CurrentDeckIndex = stageData5.deckId;
			SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
			SceneChangeManager.SceneChange(SceneID.Opening, SceneID.DeckBrowse);
			return;
		}
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Stage1_3, false);
		if (!flag)
		{
			MStage stageData6 = MasterDataStage.GetStageData(TutorialManager.TutorialStageId_3);
			SceneChangeManager.CurrentStageIndex = stageData6.stageId;
			SceneChangeManager.CurrentDeckIndex = stageData6.deckId;
			SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
			BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, delegate
			{
				SceneChangeManager.SceneChange(SceneID.Opening, SceneID.Battle);
			}, null);
			return;
		}
		flag = ServerData.Get<bool>("Tutorial" + TutorialManager.TutorialProgress.Movie2, false);
		if (!flag)
		{
			SceneChangeManager.CurrentStageIndex = TutorialManager.TutorialStageId_Movie2;
			MStage stageData7 = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
			// After this cut scene, the flow comes back to Opening rather than going on to Battle.
			CutSceneEventManager.SetEvent(stageData7.productionFile, SceneID.Opening);
			BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, delegate
			{
				SceneChangeManager.SceneChange(SceneID.Opening, SceneID.CutSceneEvent);
			}, null);
			return;
		}
		SceneChangeManager.SceneChange(SceneID.Opening, SceneID.Home);
	}

	/// <summary>
	/// Handles the close of both deck dialogs.
	/// </summary>
	public void OnDialogCloseComplate()
	{
		this.StartTutorial();
	}

	private void StartTutorial()
	{
		this.NextTutorialScene();
	}
}
}

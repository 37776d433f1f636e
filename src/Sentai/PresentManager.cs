/*
 * Runs the present scene: it loads presents and items, builds the list through PresentUi, and
 * turns PresentUi's button events into sounds, scene changes and receive calls.
 * SceneInitializer.Initialize must finish before OnStart, and only OnStart enables back-key
 * handling. Event handlers are attached in OnEnable and removed in OnDisable, so they are wired
 * only while the manager is enabled. When received presents include cards, showGetResult plays
 * each card's reveal in turn before the receive dialog opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class PresentManager :
	SingletonMonoBehaviour<PresentManager>,SceneInitializer
	{
		[SerializeField]
		private GashaConfirmDialogUi dialogUi;

		/// <summary>
		/// 備考ダイアログ
		/// </summary>
		[SerializeField]
		private GashaExplanationDialogUi expUi;

		[SerializeField]
		private GetNewCardLoopUi getNewCardLoopUi;

		[SerializeField]
		private PresentUi ui;

		[SerializeField]
		private WindowTweenUi windowTweenUi;


		/// <summary>
		/// This is false during loading and set true in OnStart; BackKeyInput ignores Escape until
		/// then.
		/// </summary>
		private bool backKeyStart;

		/// <summary>
		/// Remembers that Escape is already down, so holding the key triggers only one close.
		/// </summary>
		private bool isPushBackKey;

		IEnumerator SceneInitializer.Initialize()
		{
			backKeyStart = false;
			bool isLoading = true;
			RequestQueuePack pack = Api.CreateReqeustQueuePack(()=>{
				isLoading = false;
			},null);
			// Both lists must be loaded before ui.Initialize, because the list view reads
			// PlayerManager.PresentList and ItemList.
			PlayerManager.LoadPresent(pack);
			PlayerManager.LoadUserItem(pack);
			Api.StartReqeustQueuePack(pack);
			while(isLoading) {
				yield return 0;
			}
			yield return StartCoroutine (ui.Initialize ());
			AtomSoundManager.LoadSe (SeCueSheet.Common, true);

		}

		IEnumerator SceneInitializer.OnStart()
		{
			backKeyStart = true;
			windowTweenUi.WindowTween ();
			yield break;
		}

		#region Update
		void Update ()
		{

		}

		private void BackKeyInput ()
		{
			if (!backKeyStart)
				return;

			if (SystemDialog.IsOpen)
				return;

			if (Input.GetKey (KeyCode.Escape)) {
				if (!isPushBackKey) {
					OnClickClose ();
					isPushBackKey = true;
				}
			} else {
				isPushBackKey = false;
			}
		}

		#endregion
		private void OnEnable ()
		{
			ui.OnClickCloseEvent += OnClickClose;
			ui.OnClickTabEvent += OnClickTab;
			ui.OnClickAllReceiveEvent += OnClickAllReceive;
			ui.OnClickReceiveNotCardEvent += OnClickReceiveNotCard;
			ui.OnClickNoItemEvent += OnClickNoItem;
			ui.OnClickReceiveHistoryEvent += OnClickReceiveHistory;
			getNewCardLoopUi.GetNewCardUiRootEnableEvent += ui.SetGetCardMode;
		}

		private void OnDisable ()
		{
			ui.OnClickCloseEvent -= OnClickClose;
			ui.OnClickTabEvent -= OnClickTab;
			ui.OnClickAllReceiveEvent -= OnClickAllReceive;
			ui.OnClickReceiveNotCardEvent -= OnClickReceiveNotCard;
			ui.OnClickNoItemEvent -= OnClickNoItem;
			ui.OnClickReceiveHistoryEvent -= OnClickReceiveHistory;
			getNewCardLoopUi.GetNewCardUiRootEnableEvent -= ui.SetGetCardMode;
		}

		private void OnClickClose ()
		{
			AtomSoundManager.PlaySe (SeCue.button_cancel);
			// The flag is cleared here, so it redirects to DeckBrowse for one close only;
			// otherwise closing returns Home.
			if (SceneChangeManager.RecoverVEnergyToBoxScene) {
				SceneChangeManager.RecoverVEnergyToBoxScene = false;
				SceneChangeManager.SceneChange (SceneID.Present, SceneID.DeckBrowse);
			} else {
				SceneChangeManager.SceneChange (SceneID.Present, SceneID.Home);
			}
		}

		private void OnClickTab (int tab)
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			ui.SetupTab ((PresentUi.DispType)tab);
		}

		private void OnClickReceive ()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
		}

		private void OnClickAllReceive ()
		{
			// Only the sound depends on whether rows exist; ReceiveAll runs either way and sends
			// an empty id list when there are no presents.
			if (ui.ExistPresent) {
				AtomSoundManager.PlaySe (SeCue.button_touch);
			} else {
				AtomSoundManager.PlaySe (SeCue.button_fail);
			}
			ui.ReceiveAll ();
		}

		private void OnClickReceiveNotCard ()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			ui.ReceiveNotCard ();
		}

		// アイテムボタン
		private void OnClickNoItem ()
		{
			AtomSoundManager.PlaySe (SeCue.button_fail);
		}

		private void OnClickReceiveHistory ()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			SceneChangeManager.SceneChange (SceneID.Present, SceneID.ReceiveHistory);
		}


		#region カードゲット演出
		public IEnumerator showGetResult(List<DrawnCardDto> drawnList)
		{
			IEnumerator GashaCoroutin = null;

			// This reads element 0, and PresentUi starts this method only when showDropCardList
			// has entries.
			Debug.Log (drawnList [0].afterUserCardDto.tUserCard.cid.ToString ());

			UserCardDto card = null;

			int drawnListCount = drawnList.Count;
			// Cards play one at a time, each reveal being awaited before the next. nextCard tells
			// the loop UI whether another card follows; with 3 cards it is true, true, false.
			for (int i = 0; i < drawnListCount; i++) {

				if( GashaCoroutin == null )
				{
					card = drawnList[i].afterUserCardDto;

					bool firstCard = (drawnList[i] == drawnList[0]);
					bool nextCard = ((i + 1) < drawnList.Count);
					bool fusionCard = (drawnList[i].beforeUserCardDto != null);

					GashaCoroutin = getNewCardLoopUi.GetNewCardLoop (
						drawnList [i],
						false,
						nextCard);
					yield return StartCoroutine (GashaCoroutin);
					GashaCoroutin = null;
				}

				// Each card is added to the recent list after its reveal finishes.
				PartyManager.AddRecentlyCardList (drawnList[i].afterUserCardDto);
			}

			// On the card path the receive dialog opens here, after all reveals; FinishGetPresent
			// skips opening it when cards were drawn.
			ui.OpenReceiveDialog ();
			yield return null;
		}
		#endregion
	}

}

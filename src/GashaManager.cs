/*
 * Runs the gasha scene. Scene initialization sends gasha, user info and user item requests in one
 * request pack and waits for the pack's completion callback before initializing the UI. Handlers
 * wired in OnEnable make a gasha button open the confirm dialog. The dialog's start event then
 * requests the result on the UI. showGashaResult plays each drawn card's animation in order and
 * then ends the gasha. The back key is honored only after OnStart has run.
 */
using Sentai;
using Sentai.AssetBundles;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// ガシャを管理するユニット
	/// </summary>
	public class GashaManager : SingletonMonoBehaviour<GashaManager>, IPreLoadAssetSettingEvent, SceneInitializer
	{
		[SerializeField] private GashaUi ui;
		[SerializeField] private GashaConfirmDialogUi dialogUi;
		[SerializeField] private GashaExplanationDialogUi expUi;
		[SerializeField] private GetNewCardLoopUi getNewCardLoopUi;
		[SerializeField] public GameObject getCardBackEffecct;
		[SerializeField] private CardIconManager cardIconManager;


        /// <summary>
        /// Set by the request pack's completion callback; Initialize polls it once per frame.
        /// </summary>
        private bool isComplete;
		/// <summary>
		/// Stays false until OnStart, so the back key cannot close the scene while it is still
		/// initializing.
		/// </summary>
		private bool backKeyStart = false;
        /// <summary>
        /// Remembers that Escape is held, so one press closes only once.
        /// </summary>
        private bool isPushBackKey = false;

        IEnumerator IPreLoadAssetSettingEvent.OnPreLoadAssetSetting()
        {
            this.getNewCardLoopUi.Init();
            yield break;
        }


        IEnumerator SceneInitializer.Initialize()
        {
            this.backKeyStart = false;

            isComplete = false;
            // All three requests share this pack, and Complete runs once the pack finishes, which
            // ends the wait loop below.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(Complete, null);
            AllGashaManager.RequestShowGasha(pack);
			PlayerManager.LoadUserInfo(pack);
			PlayerManager.LoadUserItem(pack);
			Api.StartReqeustQueuePack(pack);
            while (isComplete == false)
            {
                yield return new WaitForEndOfFrame();
            }

            this.getNewCardLoopUi.EffectOjectOff();

            // Waits for the UI's own initialization to finish before loading the common sound
            // effects.
            yield return StartCoroutine(ui.Initialize());

            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
        }

        IEnumerator SceneInitializer.OnStart()
        {
            this.backKeyStart = true;
            yield break;
        }

        void Complete()
		{
			isComplete = true;
		}

		void OnEnable ()
		{
			if (ui != null)
			{
				// The single and the multiple button open the same confirm dialog; which draw it
				// shows comes from ui.gashaDraw.
				ui.OnClickCloseEvent += OnClickClose;
				ui.OnClickSingleGashaEvent += OnClickGasha;
				ui.OnClickMultipleGashaEvent += OnClickGasha;
				ui.OnClickScreenEvent += this.getNewCardLoopUi.OnClickScreen;
				ui.OnClickDescriptionEvent += OnClickDescription;
				this.getNewCardLoopUi.GetNewCardUiRootEnableEvent += this.ui.SetGashaMode;
				this.getNewCardLoopUi.DisplayTapNaviEvent += this.ui.SetEnableTapNavi;
				this.getNewCardLoopUi.GetCardFinishScreenOnClickEvent += this.ui.finishGasha;
			}

			if (dialogUi)
			{
				dialogUi.OnclickGashaStartEvent += OnClickGashaStart;
			}

			this.cardIconManager.OnClickLineupCardEvent += this.ui.OnClickLineupCard;
		}

		void OnDisable ()
		{
			if (ui != null)
			{
				// Each handler added in OnEnable is removed here, so re-enabling does not
				// subscribe it twice.
				ui.OnClickCloseEvent -= OnClickClose;
				ui.OnClickSingleGashaEvent -= OnClickGasha;
					ui.OnClickMultipleGashaEvent -= OnClickGasha;
					ui.OnClickScreenEvent -= this.getNewCardLoopUi.OnClickScreen;
				ui.OnClickDescriptionEvent -= OnClickDescription;
				this.getNewCardLoopUi.GetNewCardUiRootEnableEvent -= this.ui.SetGashaMode;
				this.getNewCardLoopUi.DisplayTapNaviEvent -= this.ui.SetEnableTapNavi;
				this.getNewCardLoopUi.GetCardFinishScreenOnClickEvent -= this.ui.finishGasha;
			}

			if (dialogUi)
			{
				dialogUi.OnclickGashaStartEvent -= OnClickGashaStart;
			}

			this.cardIconManager.OnClickLineupCardEvent -= this.ui.OnClickLineupCard;
		}

		void Start ()
		{
			MsgPackData<MasterDataCard, MCard>.CreateInstance(EMasterIndex.CARD);
			MsgPackData<MasterDataSkill, MSkill>.CreateInstance(EMasterIndex.SKILL);
			MsgPackData<MasterDataCharacter, MCharacter>.CreateInstance(EMasterIndex.CHARACTER);
		}

		void Update()
		{
		}


		void BackKeyInput()
		{
			// Input is ignored before scene start, while a system or shop dialog is open, or while
			// the UI reports a gasha production.
			if (false == this.backKeyStart) { return; }
			if (SystemDialog.IsOpen) { return; }
			if (ShopIntroductionDialog.IsOpen) { return; }
			if (this.ui.IsGashaProduction) { return; }

			if (Input.GetKey(KeyCode.Escape))
			{
				// Edge-triggered: holding Escape calls OnClickClose once, and the flag resets only
				// after the key is released.
				if (false == this.isPushBackKey)
				{
					this.OnClickClose();
					this.isPushBackKey = true;
				}
			}
			else
			{
				this.isPushBackKey = false;
			}
		}

		void OnClickClose()
		{
            // Closes the topmost layer first: the web view, else the confirm dialog. Otherwise it
            // leaves the gasha scene for home after resetting the series ID to 0.
            if (WebViewManager.Instance.IsOpen)
            {
                WebViewManager.Instance.OnClickWebViewClose();
            }
			else if (dialogUi.IsOpen)
			{
				dialogUi.OnClickCloseDialog();
			}
            else
    		{
    			AtomSoundManager.PlaySe(SeCue.button_cancel);
    			SceneChangeManager.gashaSeriesID = 0;
    			SceneChangeManager.SceneChange(SceneID.Gasha, SceneID.Home);
    		}

		}

		void OnClickDescription ()
        {
			Application.OpenURL("https://www.google.co.jp/");
		}

		public void OnClickGasha()
        {
			this.dialogUi.Initialize(this.ui.gashaDraw, this.ui.showPreviewGashaInfo.name);
			this.dialogUi.OpenDialog();
		}

		public void OnClickGashaStart()
        {
			this.getNewCardLoopUi.callThunder();
			StartCoroutine(ui.RequestGashaResult());
		}


        public IEnumerator showGashaResult(List<DrawnCardDto> drawnList)
        {
			IEnumerator GashaCoroutin = null;
			// Reads index 0 before the loop, so drawnList must contain at least one card.
			Debug.Log(drawnList[0].afterUserCardDto.tUserCard.cid.ToString());
            UserCardDto card = null;

			for (int i = 0; i < drawnList.Count; i++)
            {
                // GashaCoroutin is reset to null after each animation, so every card plays in turn
                // and is awaited before the next one starts.
                if (GashaCoroutin == null)
                {
                    card = drawnList[i].afterUserCardDto;
                    // firstCard compares with the first entry by reference. nextCard tells the
                    // loop UI whether another card follows; with 10 cards it is false only at i =
                    // 9.
                    bool firstCard = (drawnList[i] == drawnList[0]) ? true : false;
                    bool nextCard = (i + 1 < drawnList.Count) ? true : false;
                    bool fusionCard = (drawnList[i].beforeUserCardDto == null) ? false : true;

                    GashaCoroutin = getNewCardLoopUi.GetNewCardLoop(drawnList[i], firstCard, nextCard);

                    yield return StartCoroutine(GashaCoroutin);

                    GashaCoroutin = null;
                }
                
                // Each card joins the recent card list only after its animation has finished.
                PartyManager.AddRecentlyCardList(drawnList[i].afterUserCardDto);

            }
            ui.finishGasha();
            yield return null;
        }
    }
}

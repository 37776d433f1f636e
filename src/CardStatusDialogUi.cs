/*
 * Shows a detail dialog for one card, with its name, sentai, limit-break count, deck or party
 * button and favorite state, and three tabs: info, skill and evolution. Initialize records the
 * card and picks a tab. It then waits each frame until the tab's DeckManager load clears
 * isLoadingView, and only on a first open calls OpenDialog. The info and evolution tabs fill in
 * through the InfoViewUpdate and AwakenUpdate callbacks, while the skill tab fills in at once. The
 * arrow buttons slide the window out, run Initialize again with the neighbouring card from
 * cardList, wrapping at both ends, and slide it back in. Parent screens react through the public
 * events.
 */
namespace Sentai
{
	using uTools;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;

	public class CardStatusDialogUi : BaseDialogUi {
		[SerializeField]
		private GameObject			cardStatusObject;
		// Card
		[SerializeField]
		private Image				cardImage;
		[SerializeField]
		private CardModel			cardModel;

		// Text
		[SerializeField]
		private Text				nameText;
		[SerializeField]
		private Text				sentaiText;
		[SerializeField]
		private Text				limitBreakText;

		// Button
		[SerializeField]
		private Button				infoButton;
		[SerializeField]
		private Button				skillButton;
		[SerializeField]
		private Button				evolutionButton;
		[SerializeField]
		private Button				deckButton;
		[SerializeField]
		private Button 				swapButton;
		[SerializeField]
		private Button 				homeButton;
		[SerializeField]
		private Image				favoriteButton;
		[SerializeField]
		private Button				closeButton;

		// View
		[SerializeField]
		private InfoViewUi			infoView;
		[SerializeField]
		private SkillViewUi 		skillView;
		[SerializeField]
		private EvolutionViewUi		evolutionView;

		// ボタン
		[SerializeField]
		private Sprite				viewButtonOn;
		[SerializeField]
		private Sprite				viewButtonOff;
		[SerializeField]
		private Sprite				favoriteButtonOn;
		[SerializeField]
		private Sprite				favoriteButtonOff;
		[SerializeField]
		private Sprite				favoriteButtonPush;
		// TWEEN
		[SerializeField]
		private uTweenPosition		tweenPosition;
		[SerializeField]
		private GameObject 			leftLocater;
		[SerializeField]
		private GameObject			rightLocater;
		[SerializeField]
		private GameObject			windowLocater;

		// ヘルプ画面
		[SerializeField]
		private Image				helpWindow;
		[SerializeField]
		private Image				helpImage;

		/// <summary>
		/// Only the cid is kept. CurrentCard looks the card up through DeckManager on every access
		/// rather than holding the UserCardDto passed to Initialize.
		/// </summary>
		[SerializeField]
		private long				currentCardId;	// 今見ているカードのCID
		private List<UserCardDto>	cardList;		// カードのリスト
		/// <summary>
		/// Holds the tab button that is currently set non-interactable. Each Change*View method
		/// re-enables it before claiming its own button, and Initialize reads it so that switching
		/// cards keeps the same tab.
		/// </summary>
		private Button				enableButton = null;	// 有効中のボタン
		/// <summary>
		/// Set true by OpenInfoView and OpenAwakinView, and cleared only in InfoViewUpdate and
		/// AwakenUpdate. Initialize polls it once per frame before it continues.
		/// </summary>
		private bool				isLoadingView = false;	// 画面Loading中
		/// <summary>
		/// Toggled by OnClickHelp. While it is true, OnClickClose shuts only the help window, not
		/// the dialog.
		/// </summary>
		private bool				isOpenHelp = false;		// ヘルプ画面を見ているか否か

		public UserCardDto			CurrentCard{ get { return DeckManager.GetUserCardDataFromId( currentCardId ); }	}

		public event System.Action	OnClickSwapEvent;			// スワップボタンを押したときのイベントリスナー
		public event System.Action	OnClickDeckEvent;			// デッキボタンを押したときのイベントリスナー
		public event System.Action	OnDownFavoriteEvent;		// お気に入りボタンを押したときのイベントリスナー
		public event System.Action	OnUpFavoriteEvent;			// お気に入りボタンを押して離したときのイベントリスナー
		public event System.Action	OnClickCloseEvent;			//×ボタンを押したときのイベントリスナー
		public event System.Action	OnClickHomeEvent;			// HOMEボタンを押したときのイベントリスナー

		// ダイアログ開閉のリスナーを設定
		private void	OnEnable() {
			// Subscribing in OnEnable and unsubscribing in OnDisable keeps OnOpen and OnClose from
			// being attached twice when the object is re-enabled.
			OnDialogOpenEvent  += OnOpen;
			OnDialogCloseEvent += OnClose;
		}

		// ダイアログ開閉のリスナーを解除
		private void	OnDisable() {
			OnDialogOpenEvent  -= OnOpen;
			OnDialogCloseEvent -= OnClose;
		}
			
		// 初期化
		public IEnumerator	Initialize( UserCardDto cardData, List<UserCardDto> cardList, bool open = false ) {
			// 必要ユーザーデータの取得
			List<UserCardDto>	currentDeck = DeckManager.GetCurrentDeck();
			// カードを設定
			currentCardId		= cardData.mCard.cid;
			// Stores the list passed in, not a copy. The arrow buttons search it and wrap around
			// within it.
			this.cardList		= cardList;
			// When a card model is assigned, it shows the card and the flat image is hidden.
			if( cardModel != null ) {
				cardModel.SetCard( cardData.mCard, true );
				cardImage.gameObject.SetActive( false );
			}
			// 名前の設定
			nameText.text		= CurrentCard.mCard.name + "(" + CurrentCard.mCharacter.person + ")";
			sentaiText.text		= CurrentCard.mSentai.name;
			// Counts below 5 show as plain text. Counts of 5 or more are wrapped in a rich-text
			// colour tag, so 4 shows "4" and 5 shows "<color=#FFFF00>5</color>".
			if( CurrentCard.limitBreakQuantity < 5 ) {
				limitBreakText.text	= CurrentCard.limitBreakQuantity.ToString();
			}else{
				limitBreakText.text	= "<color=#FFFF00>" + CurrentCard.limitBreakQuantity.ToString() + "</color>";
			}
			// デッキボタン表示
			bool	isDeckBrowse        = (SceneManager.CurrentSceneId == SceneID.DeckBrowse);
			// The deck button appears only in the DeckBrowse scene when AddDeckFlag is set. The
			// swap button needs just the DeckBrowse scene, and the home button is hidden while
			// PrepareBattle is set.
			deckButton.gameObject.SetActive( SceneChangeManager.AddDeckFlag && isDeckBrowse );
			SettingDeckButton();
			// スワップボタン表示
			swapButton.gameObject.SetActive( isDeckBrowse );
			// HOMEボタン表示
			homeButton.gameObject.SetActive(!SceneChangeManager.PrepareBattle);
			// お気に入りボタン表示
			SettingFavoriteButton();
			// タブを初期化する
			if( open ) {
				// A first open always starts on info. When the arrows call Initialize with open
				// false, the tab whose button is currently selected is reopened, falling back to
				// info when none has been selected yet.
				OpenInfoView();
			}else if ( enableButton == infoButton ) {
				OpenInfoView();
			}else if ( enableButton == skillButton ) {
				OpenSkillView();
			}else if ( enableButton == evolutionButton ) {
				OpenAwakinView();
			}else{
				OpenInfoView();
			}
			// The skill tab never sets isLoadingView, so choosing it passes this loop at once.
			for(; isLoadingView; ) { yield return null; }
			// ダイアログを開く
			if( open ) {
				// Arrow navigation calls Initialize with open false, so the dialog is opened, and
				// the mana icon requested, only on the first call.
				OpenDialog();
				// マナアイコンの読込
				List<string>	pathList    = new List<string>();
				pathList.Add( IconManager.smallIconTextureAssetPath("ITEM", 3L) );
				StartCoroutine( ResourceManager.LoadAssets( pathList.ToArray(), infoView.SetupManaIcon ) );
			}
			yield break;
		}

		// 画面切り替え : INFO
		public void	ChangeInfoView() {
			infoView.gameObject.SetActive( true );
			skillView.gameObject.SetActive( false );
			evolutionView.gameObject.SetActive( false );
			// Re-enabling the previous tab button leaves only the shown tab's button
			// non-interactable.
			if( enableButton != null ) {
				enableButton.interactable   = true;
			}
			infoButton.interactable     = false;
			enableButton                = infoButton;
			// The scroll position resets every time the info tab is shown.
			infoView.GetComponent<InfoViewUi>().InitScroll();
		}
		// 画面切り替え : SKILL
		public void	ChangeSkullView() {
			infoView.gameObject.SetActive( false );
			skillView.gameObject.SetActive( true );
			evolutionView.gameObject.SetActive( false );
			if( enableButton != null ) {
				enableButton.interactable   = true;
			}
			skillButton.interactable    = false;
			enableButton                = skillButton;
			// The skill list scroll also resets on every switch to this tab.
			skillView.GetComponent<SkillViewUi>().InitScroll();
		}
		// 画面切り替え : AWAKEN
		public void	ChangeEvolutionView() {
			infoView.gameObject.SetActive( false );
			skillView.gameObject.SetActive( false );
			evolutionView.gameObject.SetActive( true );
			if( enableButton != null ) {
				enableButton.interactable   = true;
			}
			evolutionButton.interactable    = false;
			enableButton                    = evolutionButton;
		}

		// ボタン動作 : 情報表示
		public void	OnClickInfoView() {
			OpenInfoView();
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : スキル表示
		public void	OnClickSkillView() {
			OpenSkillView();
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : 覚醒
		public void	OnClickEvolutionView() {
			OpenAwakinView();
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : 交換
		public void OnClickSwapButton() {
			if ( OnClickSwapEvent != null ) {
				OnClickSwapEvent();
			}
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : デッキ操作
		public void	OnClickDeckButton() {
			// Before raising the deck event, stores every user card of the current card's sentai
			// in SceneChangeManager.FilterUserCard, where the handler can read it.
			SceneChangeManager.FilterUserCard	= DeckManager.GetAllUserCard( CurrentCard.mSentai.sid );
			if( OnClickDeckEvent != null ) {
				OnClickDeckEvent();
			}
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : ホーム
        public void OnClickHomeButton() {
            // Unlike the other buttons, the home button plays no sound effect.
            if (OnClickHomeEvent != null) {
                OnClickHomeEvent();
            }
		}
		// ボタン動作 : お気に入りダウン
		public void	OnDownFavoriteButton() {
			if( OnDownFavoriteEvent != null ) {
				OnDownFavoriteEvent();
			}
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : お気に入りアップ
		public void	OnUpFavoriteButton() {
			// The press half plays the touch sound, so the release only raises its event.
			if( OnUpFavoriteEvent != null ) {
				OnUpFavoriteEvent();
			}
		}
		// ボタン動作 : 終了
		public void	OnClickClose() {
			// Closing first dismisses an open help window. The close event fires and CloseDialog
			// runs only when help is already closed, and the cancel sound plays in both cases.
			if( isOpenHelp == true ) {
				isOpenHelp = !isOpenHelp;
				helpWindow.gameObject.SetActive( isOpenHelp );
			}else{
				// 親に連絡
				if( OnClickCloseEvent != null ) {
					OnClickCloseEvent();
				}
				// 終了
				CloseDialog();
			}
			AtomSoundManager.PlaySe( SeCue.button_cancel );
		}
		// ボタン動作 : ヘルプ
		public void OnClickHelp() {
			isOpenHelp = !isOpenHelp;
			helpWindow.gameObject.SetActive( isOpenHelp );
			AtomSoundManager.PlaySe( SeCue.button_touch );
		}
		// ボタン動作 : 左スライド
		public void	OnClickLeftArrow() {
			// SE
			AtomSoundManager.PlaySe( SeCue.button_scroll );
			// ひとつ前のキャラ
			int	selectIndex = 0;
			// Finds the current card by user-card cid and aims one before it. If the card is not
			// found, selectIndex stays 0 and the first card is shown.
			for( int i = 0 ; i < cardList.Count ; i++ ) {
				if( CurrentCard.tUserCard.cid == cardList[ i ].tUserCard.cid ) {
					selectIndex = i - 1;
					break;
				}
			}
			// ウィンドウを中央から右位置に移動
			tweenPosition.from = windowLocater.GetComponent<RectTransform>().localPosition;
			tweenPosition.to   = rightLocater.GetComponent<RectTransform>().localPosition;
			tweenPosition.Reset();
			// The listener removes every finish listener first so that it runs once. It then sets
			// the index, with -1 wrapping to the last card, so the first of 3 cards goes to index
			// 2. It reinitializes with open false and tweens in from the left for 0.1 seconds.
			tweenPosition.onFinished.AddListener( () => {
				// 移動完了のリスナー削除
				tweenPosition.onFinished.RemoveAllListeners();
				// インデックスが0未満なら末尾へ
				if( selectIndex < 0 ) {
					selectIndex = cardList.Count - 1;
				}
				// 新しいデータでカード情報窓を生成
				StartCoroutine( Initialize( cardList[ selectIndex ], cardList ) );
				// 左側からウィンドウを中央に移動
				tweenPosition.from		= leftLocater.GetComponent<RectTransform>().localPosition;
				tweenPosition.to		= windowLocater.GetComponent<RectTransform>().localPosition;
				tweenPosition.Reset();
				tweenPosition.duration	= 0.1f;
				tweenPosition.enabled   = true;
				tweenPosition.Play( PlayDirection.Forward );
			} );
			// The outgoing slide also lasts 0.1 seconds. It is set after the listener is attached
			// and before Play.
			tweenPosition.duration	= 0.1f;
			tweenPosition.enabled	= true;
			tweenPosition.Play( PlayDirection.Forward );
		}
		// ボタン動作 : 右スライド
		public void	OnClickRightArrow() {
			// SE
			AtomSoundManager.PlaySe( SeCue.button_scroll );
			// ひとつ次のキャラ
			int	selectIndex = 0;
			// Aims one past the current card. An index equal to Count wraps to 0 in the listener,
			// so the last of 3 cards (index 2) gives 3 and then 0.
			for( int i = 0 ; i < cardList.Count ; i++ ) {
				if( CurrentCard.tUserCard.cid == cardList[ i ].tUserCard.cid ) {
					selectIndex = i + 1;
					break;
				}
			}
			// ウィンドウを中央から左位置に移動
			tweenPosition.from = windowLocater.GetComponent<RectTransform>().localPosition;
			tweenPosition.to	 = leftLocater.GetComponent<RectTransform>().localPosition;
			tweenPosition.Reset();
			// This mirrors the left arrow: the window leaves to the left and comes back in from
			// the right, and the listener clears itself before Initialize runs.
			tweenPosition.onFinished.AddListener( () => {
				// 移動完了のリスナー削除
				tweenPosition.onFinished.RemoveAllListeners();
				// インデックスが末尾を超えたら先頭へ
				if( selectIndex >= cardList.Count ) {
					selectIndex = 0;
				}
				// 新しいデータでカード情報窓を生成
				StartCoroutine( Initialize( cardList[ selectIndex ], cardList ) );
				// 右側からウィンドウを中央に移動
				tweenPosition.from		= rightLocater.GetComponent<RectTransform>().localPosition;
				tweenPosition.to		= windowLocater.GetComponent<RectTransform>().localPosition;
				tweenPosition.Reset();
				tweenPosition.duration	= 0.1f;
				tweenPosition.enabled   = true;
				tweenPosition.Play( PlayDirection.Forward );
			} );
			tweenPosition.duration	= 0.1f;
			tweenPosition.enabled	= true;
			tweenPosition.Play( PlayDirection.Forward );
		}

		// デッキボタン操作
		public void		SettingDeckButton() {
			// 必要なコンポーネント
			Text		deckButtonText              = deckButton.gameObject.transform.GetComponentInChildren<Text>(true);
			// While a party is loaded, the button is about party membership. It is disabled, with
			// the joined label, when the card is already in the party. Otherwise the label toggles
			// between removing from and adding to the deck, depending on DeckManager.IsCard, and
			// interactable is left as it is.
			if( PartyManager.IsLoadParty ){
				List<UserCardDto>	party			= PartyManager.EditParty;
				bool				isParty			= PartyManager.IsListMember( party, CurrentCard );
				deckButton.interactable				= !isParty;
				if( isParty ){
					deckButtonText.text			= "加入済み";
				}else{
					deckButtonText.text			= "パーティに加入";
				}
			}else{
				// デッキ状況に依存
				bool		isDeck                  = DeckManager.IsCard( CurrentCard );
				if( isDeck == true ) {
					deckButtonText.text			= "デッキから外す";
				}else{
					deckButtonText.text			= "デッキに入れる";
				}
			}
		}
		// お気に入りボタン設定
		public void PushFavoriteButton() {
			// Shows the pressed sprite. SettingFavoriteButton later restores the on or off sprite.
			favoriteButton.sprite       = favoriteButtonPush;
		}
		public void SettingFavoriteButton() {
			// A missing tUserCard, or a favoriteFlag of 0, counts as not a favorite.
			if (CurrentCard.tUserCard != null && CurrentCard.tUserCard.favoriteFlag != 0) {
				favoriteButton.sprite   = favoriteButtonOn;
			}else{
				favoriteButton.sprite   = favoriteButtonOff;
			}
		}

		// リスナー : 開いたとき
		private void	OnOpen() {
			// Every open refreshes both buttons and forces the info tab.
			SettingDeckButton();
			SettingFavoriteButton();
			ChangeInfoView();
		}
		// リスナー : 閉めたとき
		private void	OnClose() {
			// Closing hides all three tab views.
			infoView.gameObject.SetActive(false);
			skillView.gameObject.SetActive(false);
			evolutionView.gameObject.SetActive( false );
		}
		// リスナー : パワーブレイクバッジの読込完了
		public void	LoadUpgradeCardBadgeComplate() {
		}
        
		// 情報フォームを表示
		public void	OpenInfoView() {
			// The flag is raised before the request, and the info view stays hidden until
			// InfoViewUpdate shows it again through ChangeInfoView.
			isLoadingView           = true;
			infoView.gameObject.SetActive( false );
			// ヘルプ説明画像
			Texture2D		texture	= ResourceManager.GetAsset<Texture2D>( AssetBundleUtility.GetAssetBundlePath( AssetBundleType.tutorial, "tutorial1") );
			// The help image switches to this tab's tutorial picture only when that texture is
			// already loaded. Otherwise the previous sprite remains.
			if( texture != null ) {
				helpImage.sprite	= Sprite.Create( texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f) );
			}
			// InfoViewUpdate receives the StrengthForm result and ends the loading state.
			DeckManager.LoadUpgradeBadge( CurrentCard, LoadUpgradeCardBadgeComplate, InfoViewUpdate );
		}
		// スキルフォームを表示
		public void	OpenSkillView() {
			// The skill view fills in synchronously, so no loading flag is needed.
			skillView.Initialize( CurrentCard );
			// ヘルプ説明画像
			Texture2D		texture	= ResourceManager.GetAsset<Texture2D>( AssetBundleUtility.GetAssetBundlePath( AssetBundleType.tutorial, "tutorial2") );
			if( texture != null ) {
				helpImage.sprite	= Sprite.Create( texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f) );
			}
			// ボタンの表示を変更
			ChangeSkullView();
			// アラートにかかわる部分なので最後に実行
			int		isFirstOpen                     = ServerData.Get<int>( "isFirstOpenSkillPowerUp", -1);
			if( isFirstOpen == -1 ){
				ServerData.RequestAddData( "isFirstOpenSkillPowerUp", 1, null );
				TutorialUi.Init( TutorialManager.GetTutorialMessage( TutorialManager.TutorialType.TutorialSkillPowerUp ),() => { return ; } );
			}
		}
		// 覚醒フォームを表示
		public void	OpenAwakinView() {
			isLoadingView           = true;
			// AwakenUpdate receives the result and clears the loading flag.
			DeckManager.LoadAwakinItem( CurrentCard, LoadUpgradeCardBadgeComplate, AwakenUpdate );
			// ヘルプ説明画像
			Texture2D		texture	= ResourceManager.GetAsset<Texture2D>( AssetBundleUtility.GetAssetBundlePath( AssetBundleType.tutorial, "tutorial3") );
			if( texture != null ) {
				helpImage.sprite	= Sprite.Create( texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f) );
			}
			// This is the same first-open check. Here it opens the help window through
			// OnClickHelp, which also flips isOpenHelp and plays the touch sound.
			int		isFirstOpen                   = ServerData.Get<int>( "isFirstOpenEvolution", -1);
			if( isFirstOpen == -1 ){
				ServerData.RequestAddData( "isFirstOpenEvolution", 1, null );
				OnClickHelp();
			}
		}
		// 情報フォームの更新
		public void InfoViewUpdate(StrengthForm strengthForm) {
			// The view is built with the items the strength form needs, then activated. The flag
			// is cleared last so that Initialize resumes only after the view is ready.
			infoView.Initialize( CurrentCard, strengthForm.listNeedItemDto, true );
			infoView.GaugeReset();
			ChangeInfoView();
			isLoadingView = false;
		}
		// 覚醒フォームの更新
		public void AwakenUpdate(StrengthForm strengthForm) {
			// One large-icon path is built per required item in list order. The evolution view's
			// setup and the icon load start as parallel coroutines, with SetSprite receiving the
			// loaded assets.
			List<string>	pathList                = new List<string>();
			for ( int i = 0; i < strengthForm.listNeedItemDto.Count; i++ ) {
				string		path	= IconManager.largeIconTextureAssetPath( "ITEM", strengthForm.listNeedItemDto[ i ].iid );
				pathList.Add( path );
			}
			// アイコン読込
			StartCoroutine( evolutionView.Initialize( CurrentCard, strengthForm.listNeedItemDto, pathList ) );
			StartCoroutine( ResourceManager.LoadAssets( pathList.ToArray(), evolutionView.SetSprite ) );
			ChangeEvolutionView();
			isLoadingView = false;
		}
	}
}

/*
 * Runs the sentai selection scene that leads to the card list. Initialize turns off back-key
 * handling, has the UI build the icon grid and loads the common cue sheet; OnStart then turns the
 * back key on. Tapping an icon stores its sentai id, puts the matching card set into
 * SceneChangeManager.FilterUserCard and moves to the card list. Back returns to the scene stored
 * in FilterReturnScene and resets it to None.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// カード編成・カードリスト共通・戦隊セレクト
	/// </summary>
	public class MyCardSentaiSelectManager : SingletonMonoBehaviour<MyCardSentaiSelectManager>, SceneInitializer
	{
		#region フィールド変数
		/// <summary>
		/// Source of the icon and back click events this manager subscribes to in OnEnable.
		/// </summary>
		[SerializeField]
		private MyCardSentaiSelectUI ui = null;		//!< 戦隊セレクトの拡張
		/// <summary>
		/// False during Initialize and true after OnStart; BackKeyInput ignores the escape key
		/// until then.
		/// </summary>
		private bool backKeyStart;		//!< バックキー受付フラグ
		/// <summary>
		/// シーン初期化子の初期化
		/// </summary>
		IEnumerator SceneInitializer.Initialize()
		{
			backKeyStart = false;
			Load();

			//セシート読み込み
			AtomSoundManager.LoadSe(SeCueSheet.Common, true);

			yield break;
		}
		IEnumerator SceneInitializer.OnStart()
		{
			backKeyStart = true;
			yield break;
		}
		#endregion

		#region Unityメソッド
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{

		}

		/// <summary>
		/// Latches a held escape key so one press triggers one back; cleared on release.
		/// </summary>
		bool isPushBackKey = false;
		private void Update()
		{
		}
		/// <summary>
		/// Ignores input before OnStart and while a system dialog is open; otherwise escape acts
		/// like the back button.
		/// </summary>
		private void BackKeyInput()
		{
			if (!backKeyStart)
			{
				return;
			}

			if (SystemDialog.IsOpen)
			{
				return;
			}
			if (Input.GetKey(KeyCode.Escape))
			{

				if (!isPushBackKey)
				{
					OnClickBack();
					isPushBackKey = true;
				}
			}
			else
			{
				isPushBackKey = false;
			}
		}
		#endregion

		/// <summary>
		/// データ読み込み
		/// </summary>
		private void Load()
		{
			ui.Initialize();
		}

		#region イベントの登録・解除
		/// <summary>
		/// 有効になった時のコールバック関数
		/// </summary>
		private void OnEnable()
		{
			// Paired with the removals in OnDisable so a disabled manager stops receiving UI
			// clicks.
			ui.OnClickIconSentaiEvent += OnClickIconSentai;
			ui.OnClickBackEvent += OnClickBack;
		}

		/// <summary>
		/// 無効になった時のコールバック関数
		/// </summary>
		private void OnDisable()
		{
			ui.OnClickIconSentaiEvent -= OnClickIconSentai;
			ui.OnClickBackEvent -= OnClickBack;
		}

		#endregion
		/// <summary>
		/// 戦隊アイコンクリックコールバック関数
		/// </summary>
		/// <param name="obj">押下したボタンのゲームオブジェクト</param>
		private void OnClickIconSentai(GameObject obj)
		{
			//SEキュー演奏
			AtomSoundManager.PlaySe(SeCue.button_touch);

			// The id comes from the clicked icon's SentaiEmblemFrame. Special ids are compared
			// with SceneChangeManager's constants first, and any other id filters cards by that
			// sentai.
			SceneChangeManager.SelectSentai = obj.GetComponent<SentaiEmblemFrame>().SentaiId;

			//全戦隊表示(編成非表示)
			if (SceneChangeManager.SelectSentai == SceneChangeManager.SENTAI_ALL)//全戦隊(編成非表示)
			{
				Debug.Log("フィルターALL");
				SceneChangeManager.FilterUserCard = DeckManager.GetAllUserCard();
			}
			else if (SceneChangeManager.SelectSentai == SceneChangeManager.RECENTLY)
			{
				Debug.Log("フィルター最近使った");
				// Only the most recent cards, up to PartyManager.RECENTLY_CARD_MAX, are listed.
				SceneChangeManager.FilterUserCard = PartyManager.GetRecentlyCardList(PartyManager.RECENTLY_CARD_MAX);
			}
			else if (SceneChangeManager.SelectSentai == SceneChangeManager.REGIST)
			{
				Debug.Log("フィルター入手順");
				SceneChangeManager.FilterUserCard = PartyManager.GetRegistCardList();
			}
			else if (SceneChangeManager.SelectSentai == SceneChangeManager.FAVORITE)
			{
				Debug.Log("フィルターお気に入り");
				SceneChangeManager.FilterUserCard = DeckManager.GetFavoriteCardList();
			}
			else
			{
				SceneChangeManager.FilterUserCard = DeckManager.GetAllUserCard(SceneChangeManager.SelectSentai);
			}

			// Set only when no return scene is recorded, so one chosen by an earlier screen is
			// kept.
			if (SceneChangeManager.CardListReturnScene == SceneID.None)
			{
				SceneChangeManager.CardListReturnScene = SceneID.MyCardSentaiSelect;
			}
			SceneChangeManager.SceneChange(SceneID.MyCardSentaiSelect, SceneID.CardListSelect);
		}

		/// <summary>
		/// 戻るボタンクリックコールバック関数
		/// </summary>
		private void OnClickBack()
		{
			//SEキュー演奏
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			// Read before the scene change and reset after it, so the next visit starts from None.
			SceneID scene = SceneChangeManager.FilterReturnScene;
			SceneChangeManager.SceneChange(SceneID.MyCardSentaiSelect, scene);
			SceneChangeManager.FilterReturnScene = SceneID.None;
		}
	}
}

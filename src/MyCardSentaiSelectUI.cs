/*
 * Builds the sentai icon grid and passes clicks on to listeners. Initialize recreates every icon
 * from a template: four special icons with ids 100–103 (one with an emblem, three with text labels
 * for recently used, acquisition order and favorites), then one per sentai in list order. It then
 * scrolls to the top. Icon and back clicks are raised again as events that
 * MyCardSentaiSelectManager handles. The badge button toggles badge display on every icon and
 * swaps its own label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// パーティーリストセレクト(MyCardScene)画面のUIクラス
	/// </summary>
	public class MyCardSentaiSelectUI : MonoBehaviour
	{
		#region ["注意"] UI


		[SerializeField]
		private GameObject sentaiIconPrefab = null;	//!< 戦隊アイコンのプレファブ

		[SerializeField]
		private List<MSentai> sentaiList = null;	//!<戦隊Master情報

		[SerializeField]
		private Button backButton = null;		//!< 戻るボタン

		[SerializeField]
		private Button badgeButton = null;
		[SerializeField]
		private Text badgeButtonText = null;

		[SerializeField]
		private ScrollRect scrollRect = null;
		#endregion ["注意"] UI

		// イベントの登録
		public event Action<GameObject> OnClickIconSentaiEvent;		//!< 戦隊アイコンボタンを押すと飛ぶ
		public event Action OnClickBackEvent;		//!< 戻るボタンを押すと飛ぶ

		private List<EmblemModel> sentaiIconList = new List<EmblemModel>();	//!< 戦隊アイコン一覧

		//戦隊のスロットリスト
		private List<SentaiEmblemFrame> frameList = new List<SentaiEmblemFrame>();
		/// <summary>
		/// Reset to false on each rebuild; OnClickDispBadge flips it.
		/// </summary>
		bool dispBadgeMode = false;

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Initialize()
		{
			// 戦隊アイコンの生成
			CreateIcons();

			// 1 is the top of a vertical ScrollRect.
			scrollRect.verticalNormalizedPosition = 1;
		}

		/// <summary>
		/// 戦隊アイコンを生成
		/// </summary>
		private void CreateIcons()
		{
			// Old icons are destroyed and badge mode reset first, so repeated Initialize calls do
			// not stack icons.
			DestoryAllIcons();
			dispBadgeMode = false;
			SetBadgeModeObject();

			// Replaces any Inspector-assigned list with the current master data.
			sentaiList = MasterDataSentai.GetAllSentaiData();

			// スロット最大数分のアイコンを生成
			int count = TextManager.GetExternalConstText("SentaiCount", 40);

			// Special icons pass -1 as the card count; their id doubles as their list order.
			GameObject obj = AddIconButton(100, 100, -1, true);
			obj.GetComponent<Button>().interactable = true;

			obj = AddIconButton(101, 101, -1, "最近使った\n100枚");
			obj.GetComponent<Button>().interactable = true;

			obj = AddIconButton(102, 102, -1, "入手順");
			obj.GetComponent<Button>().interactable = true;

			obj = AddIconButton(103, 103, -1, "お気に入り");
			obj.GetComponent<Button>().interactable = true;

			// Sentai icons use list orders 1 to count, where count comes from the external
			// constant "SentaiCount" with 40 as default. Each icon shows that sentai's card count.
			for (int i = 1; i <= count; i++)
			{
				int sentaiId = MasterDataSentai.GetSentaiIDFromListOrder(i);
				int cardCount = DeckManager.GetSentaiCardCount(sentaiId);
				obj = AddIconButton(sentaiId, i, cardCount, true);
			}
			// 起動チェック用のプレファブ自体は非表示にしておく
			sentaiIconPrefab.SetActive(false);
		}

		/// <summary>
		/// 戦隊アイコンを追加
		/// </summary>
		/// <param name="sentaiId">戦隊ID</param>
		/// <param name="listOrder">表示順</param>
		/// <param name="count">所持カード数</param>
		/// <param name="emblem">エンブレム表示</param>
		private GameObject AddIconButton(int sentaiId, int listOrder, int count, bool emblem)
		{
			// The template's parent is used with worldPositionStays false, so clones keep the
			// template's local layout. The template is hidden after the first build, so each clone
			// is activated explicitly.
			GameObject addNode = Instantiate(sentaiIconPrefab);
			addNode.transform.SetParent(sentaiIconPrefab.transform.parent, false);
			addNode.SetActive(true);
			var frame = addNode.GetComponent<SentaiEmblemFrame>();
			frame.Initialize(sentaiId, listOrder, count, emblem);
			frameList.Add(frame);
			return addNode;
		}
		/// <summary>
		/// Same as the emblem overload, but the frame shows a text label instead.
		/// </summary>
		private GameObject AddIconButton(int sentaiId, int listOrder, int count, string text)
		{
			GameObject addNode = Instantiate(sentaiIconPrefab);
			addNode.transform.SetParent(sentaiIconPrefab.transform.parent, false);
			addNode.SetActive(true);
			var frame = addNode.GetComponent<SentaiEmblemFrame>();
			frame.Initialize(sentaiId, listOrder, count, text);
			frameList.Add(frame);
			return addNode;
		}

		/// <summary>
		/// Destroys every icon made by AddIconButton; the template is not in frameList and
		/// survives.
		/// </summary>
		private void DestoryAllIcons()
		{
			for (int i = 0; i < frameList.Count; i++)
			{
				Destroy(frameList[i].gameObject);
			}
			frameList.Clear();
		}

		/// <summary>
		/// 戦隊アイコンクリック
		/// </summary>
		public void OnClickIconSentai(GameObject obj)
		{
			// Raised only when a listener is attached; the clicked GameObject is passed on.
			if (OnClickIconSentaiEvent != null)
			{
				OnClickIconSentaiEvent(obj);
			}
		}

		/// <summary>
		/// 戻るボタン押下コールバック関数
		/// </summary>
		public void OnClickBack()
		{
			if (OnClickBackEvent != null)
			{
				OnClickBackEvent();
			}
		}

		public void OnClickDispBadge()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			// XOR with true flips the flag; every frame then gets the new mode.
			dispBadgeMode ^= true;

			int max = frameList.Count;
			for (int i = 0; i < max; i++)
			{
				frameList[i].ShowBadge(dispBadgeMode);
			}
			SetBadgeModeObject();
		}

		/// <summary>
		/// The label follows dispBadgeMode: true shows the owned V card text, false the owned badge
		/// text.
		/// </summary>
		private void SetBadgeModeObject()
		{
			if (dispBadgeMode)
			{
				badgeButtonText.text = "所持\nVカード";
			}
			else
			{
				badgeButtonText.text = "所持\nバッジ";
			}
		}
	}
}

/*
 * Shows help as a tree of buttons. Initialize parses a HelpJson array from external constant text,
 * with a built-in default, and builds one HelpButtonData button per node. Clicking a node with
 * children rebuilds the list from them and pushes the node onto helpStory, while a node with a
 * path opens a web view. The close button pops one level using helpStory, and closes the dialog
 * only at the root.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// ダイアログを閉じるボタン
	/// Help表示を行う
	/// </summary>
	public class HelpDialog : BaseDialogUi
	{
		private HelpJson[] helpJsonBase;
		
		[SerializeField]
		private GameObject buttonArea;
		
		[SerializeField]
		private GameObject buttonPrefab;
		
		[SerializeField]
		private ScrollRect scrollRect;
		
		private List<GameObject> addButtonList = new List<GameObject>();
		/// <summary>
		/// Stack of opened nodes; the last entry is the node whose children are currently listed.
		/// </summary>
		private List<HelpJson> helpStory = new List<HelpJson>();

		[System.Serializable]
		public class HelpJson
		{
			[SerializeField]
			public string title;
			public string path;
			public HelpJson[] child;
		}


		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize() 
		{
			string jsonText = TextManager.GetExternalConstText("HelpJsonText", "[ { \"title\": \"ウォーズ\", \"path\": \"ヘルプウォーズURL\" }, { \"title\": \"バトル\", \"path\": \"ヘルプバトルURL\" }, { \"title\": \"アイテム\", \"path\": \"ヘルプアイテムURL\" }, { \"title\": \"フレンド\", \"path\": \"ヘルプフレンドURL\" }, { \"title\": \"ミッション\", \"path\": \"ヘルプミッションURL\" }, { \"title\": \"Vカード\", \"path\": \"ヘルプVカードURL\" }, { \"title\": \"ヒーローパワー\", \"path\": \"ヘルプヒーローパワーURL\" }, { \"title\": \"お知らせ\", \"path\": \"ヘルプお知らせURL\" }, { \"title\": \"ショップ\", \"path\": \"ヘルプショップURL\" }, { \"title\": \"その他\", \"path\": \"ヘルプその他URL\" } ]");
			helpJsonBase = JsonUtility.DeserializeJson<HelpJson[]>(jsonText);
			
			// The prefab is hidden so that only the clones appear, and each clone is activated as
			// it is created.
			buttonPrefab.SetActive (false);
			CreateListView(helpJsonBase);
			// ScrollInit runs once when opening completes, then unhooks itself.
			OnDialogOpenComplateEvent = ScrollInit;
		}
		
		public void ScrollInit()
		{
			scrollRect.verticalNormalizedPosition = 1.0f;
			OnDialogOpenComplateEvent = null;
		}
		
		/// <summary>
		/// ボタンを生成する
		/// </summary>
		public void CreateButton(HelpJson data) 
		{
			GameObject buttonObj = Instantiate (buttonPrefab) as GameObject;
			buttonObj.transform.SetParent (buttonArea.transform);
			buttonObj.transform.localScale = Vector3.one;
			buttonObj.SetActive (true);
			HelpButtonData helpButtonData = buttonObj.GetComponent<HelpButtonData> ();
			helpButtonData.Initialize(data);
			addButtonList.Add (buttonObj);
		}
		
		/// <summary>
		/// リストビューを生成する
		/// </summary>
		public void CreateListView(HelpJson[] jsonList)
		{
			// Earlier buttons are destroyed first, so buttons from different levels never mix.
			CleanListView ();
			int max = jsonList.Length;
			for (int i= 0; i < max; i++) {
				CreateButton (jsonList[i]);
			}
		}
		
		/// <summary>
		/// リストビューをクリーンアップ
		/// </summary>
		public void CleanListView()
		{
			int max = addButtonList.Count;
			for (int i= 0; i < max; i++) {
				Destroy (addButtonList[i]);
			}
			addButtonList.Clear ();
		}

		public void OnClickItem(HelpButtonData data)
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);

			// Children take precedence over path; a node with neither only plays the sound.
			if(data.HelpJson.child != null)
			{
				CreateListView(data.HelpJson.child);
				helpStory.Add(data.HelpJson);
			}
			else if(data.HelpJson.path != null)
			{
				// Webviewを開く
				string url = TextManager.GetExternalConstText(data.HelpJson.path + "_AND", string.Empty);
				
				// The relative URL is looked up under the key path plus "_AND" and appended to
				// Api.WebUrl.
				WebViewManager.OpenWebView(Api.WebUrl + url);
				Debug.Log(Api.WebUrl + url);
			}
		}

		public void OnClickClose()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);

			// リストビューを1階層戻す
			if(helpStory.Count > 0)
			{
				HelpJson[] parentList;
				// For example, after opening A and then its child B, helpStory is [A, B]. One
				// close rebuilds A's children and leaves [A], the next rebuilds the root list, and
				// a third close calls CloseDialog.
				if(helpStory.Count == 1)
				{
					parentList = helpJsonBase;
				}
				else
				{
					parentList = helpStory[helpStory.Count - 2].child;					
				}
				CreateListView(parentList);
				helpStory.RemoveAt(helpStory.Count - 1);
			}
			else
			{
				CloseDialog();
			}
		}
	}
}

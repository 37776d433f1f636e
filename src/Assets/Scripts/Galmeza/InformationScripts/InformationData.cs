/*
 * Shows one notice's title in a list row, with a NEW marker driven by a per-notice read flag kept
 * in player prefs; clicking passes the row to the scene's InformationUi.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// お知らせ一覧の1件(詳細表示の見出しにも使う)
	/// </summary>
	public class InformationData : CustomMonoBehaviour
	{
		/// <summary>
		/// お知らせの種類(TInformation.category)
		/// </summary>
		public enum Category
		{
			All = 0,
			Event = 1,
			Gasha = 2,
			Other = 3,
		}

		private const string ReadKey = "InformationRead_";

		[SerializeField]
		private Text titleText;
		[SerializeField]
		private GameObject newIcon;

		public TInformation InfoData { get; private set; }

		public void Initialize(TInformation data)
		{
			InfoData = data;
			titleText.text = data.title;
			// The marker stays until EraseNew stores true under the read key plus this notice's
			// id; ids never stored default to unread.
			newIcon.SetActive(!PlayerPrefsUtility.GetBool(ReadKey + data.id, false));
		}

		/// <summary>
		/// 既読にしてNEW表示を消す
		/// </summary>
		public void EraseNew()
		{
			if (InfoData == null)
			{
				return;
			}
			PlayerPrefsUtility.SetBool(ReadKey + InfoData.id, true);
			PlayerPrefsUtility.Save();
			newIcon.SetActive(false);
		}

		public void OnClick()
		{
			InformationUi ui = FindObjectOfType<InformationUi>();
			if (ui != null)
			{
				ui.OnClickInformationDisp(this);
			}
		}
	}
}

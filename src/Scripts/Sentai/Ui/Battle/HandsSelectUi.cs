/*
 * Shows or hides a fixed guide text asking the player to pick a hand card for the sentai change.
 * IsActive reports whether it is showing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 戦隊チェンジ中、手札から選ばせる案内
	/// </summary>
	public class HandsSelectUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text guideText;

		public void Init()
		{
			guideText.text = "チェンジする戦隊のカードを選択";
			gameObject.SetActive(true);
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}
	}
}

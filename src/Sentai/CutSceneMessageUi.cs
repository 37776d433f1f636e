/*
 * Shows a cutscene line in the window chosen by message type, types it out one character per
 * sendTime, holds it for dispTime, then sets isEnd. Each Display call stops any running coroutine
 * and starts over. OnClickSkip cuts the typing short but not the hold. An empty or null message
 * hides every window and ends at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// カットシーンの台詞枠。文字送りのあと表示時間だけ待って終わる
	/// </summary>
	public class CutSceneMessageUi : CustomMonoBehaviour
	{
		public enum MessageType
		{
			Normal,
			Narration,
			Shout,
		}

		/// <summary>
		/// MessageTypeの並びの枠
		/// </summary>
		[SerializeField]
		private GameObject[] messageWindows = new GameObject[0];
		[SerializeField]
		private Text nameText;
		[SerializeField]
		private Text messageText;

		private Coroutine displayCoroutine;
		private bool isSkip;

		public bool isEnd { get; private set; }

		/// <summary>
		/// sendTimeは1文字あたりの送り時間、dispTimeは送り終えてから消すまでの時間
		/// </summary>
		public void Display(MessageType type, string charaName, string message, float dispTime, float sendTime)
		{
			if (displayCoroutine != null)
			{
				StopCoroutine(displayCoroutine);
			}
			isEnd = false;
			isSkip = false;
			bool visible = !string.IsNullOrEmpty(message);
			for (int i = 0; i < messageWindows.Length; i++)
			{
				if (messageWindows[i] != null)
				{
					// The window index equals the enum value, since Normal is 0: Shout (2) uses
					// messageWindows[2].
					messageWindows[i].SetActive(visible && (int)type == i);
				}
			}
			nameText.text = charaName;
			messageText.text = string.Empty;
			if (!visible)
			{
				isEnd = true;
				return;
			}
			displayCoroutine = StartCoroutine(DisplayCoroutine(message, dispTime, sendTime));
		}

		private IEnumerator DisplayCoroutine(string message, float dispTime, float sendTime)
		{
			// The skip flag is checked before each character, so a tap shows the whole line at
			// once but still waits dispTime before ending.
			for (int i = 1; i <= message.Length && !isSkip; i++)
			{
				messageText.text = message.Substring(0, i);
				if (sendTime > 0f)
				{
					yield return new WaitForSeconds(sendTime);
				}
			}
			messageText.text = message;
			if (dispTime > 0f)
			{
				yield return new WaitForSeconds(dispTime);
			}
			isEnd = true;
			displayCoroutine = null;
		}

		/// <summary>
		/// タップで文字送りを飛ばす
		/// </summary>
		public void OnClickSkip()
		{
			isSkip = true;
		}
	}
}

/*
 * Flashes a full-screen image in a given colour and fades its alpha linearly from 1 to 0 over
 * flashTime seconds, then hides the image. A new Flash stops any fade still running and starts
 * again from full opacity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 画面全体のフラッシュ
	/// </summary>
	public class BattleScreenFlashUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Image flashImage;

		[SerializeField]
		private float flashTime = 0.3f;

		public void Flash(Color color)
		{
			gameObject.SetActive(true);
			flashImage.gameObject.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(FlashCoroutine(color));
		}

		private IEnumerator FlashCoroutine(Color color)
		{
			float time = 0f;
			while (time < flashTime)
			{
				// Example with flashTime 0.3: at 0.15 seconds alpha is 0.5, and the loop ends on
				// the first frame where elapsed time reaches 0.3.
				color.a = 1f - time / flashTime;
				flashImage.color = color;
				yield return null;
				time += Time.deltaTime;
			}
			color.a = 0f;
			flashImage.color = color;
			flashImage.gameObject.SetActive(false);
		}
	}
}

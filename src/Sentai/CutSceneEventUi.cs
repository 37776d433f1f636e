/*
 * Singleton scene UI that exposes the message and cut-in panels, sets the background sprite and
 * runs full-screen colour fades. A fade tints faderImage with the caller's colour and animates its
 * alpha in a coroutine, while the static isFading flag tells cut-scene parts when it is done.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Sentai
{
	public class CutSceneEventUi : SingletonMonoBehaviour<CutSceneEventUi>
	{
		[SerializeField]
		private CutSceneMessageUi _cutSceneMessageUi;
		[SerializeField]
		private CutSceneCutinUi _cutSceneCutinUi;
		[SerializeField]
		private Image faderImage;
		[SerializeField]
		private Image bgSpriteImage;

		private Coroutine fadeCoroutine;
		private float fadeTime = 1f;

		public static CutSceneMessageUi cutSceneMessageUi
		{
			get { return Instance._cutSceneMessageUi; }
		}
		public static CutSceneCutinUi cutSceneCutinUi
		{
			get { return Instance._cutSceneCutinUi; }
		}

		public static bool isFading { get; private set; }

		public static void SetBackgroundSprite(Sprite bgSprite)
		{
			Instance.bgSpriteImage.sprite = bgSprite;
		}

		public static void FadeOut(float time, Color color)
		{
			Instance.Fade(0, 1f, time, color);
		}

		public static void FadeIn(float time, Color color)
		{
			Instance.Fade(1, 0, time, color);
		}

		void Fade(float start, float end, float time, Color color)
		{
			isFading = true;
			// The RGB comes from the caller; the coroutine then overwrites only the alpha.
			faderImage.color = color;

			// Stopping the previous fade keeps a single coroutine writing the alpha; isFading
			// stays true because the new fade has just set it.
			if (fadeCoroutine != null)
			{
				StopCoroutine(fadeCoroutine);
			}

			fadeCoroutine = StartCoroutine(Fade(start, end, time));
		}

		IEnumerator Fade(float start, float end, float totalTime)
		{
			float time = 0f;
			Color color = Instance.faderImage.color;

			while (time < totalTime)
			{
				// Alpha moves linearly; a 0-to-1 fade over 2 seconds has alpha 0.25 after 0.5
				// seconds. A time of zero or less skips the loop and jumps straight to the end
				// value.
				color.a = Mathf.Lerp(start, end, time / totalTime);
				Instance.faderImage.color = color;
				yield return 0;
				time += Time.deltaTime;
			}
			color.a = end;
			Instance.faderImage.color = color;
			fadeCoroutine = null;
			isFading = false;
		}
	}
}

/*
 * Doubles game speed while the cut-scene screen is held down and shows an indicator, returning to
 * normal speed when released. Time.timeScale also scales WaitForSeconds and Time.deltaTime, so
 * cut-scene waits and fades run twice as fast while pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sentai
{
	public class CutSceneScreenTouchUi : CustomMonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		GameObject spdUpImage;

		public void OnPointerDown(PointerEventData eventData)
		{
            TimeScaleUp();
        }

		public void OnPointerUp(PointerEventData eventData)
		{
            TimeScaleInit();
        }

        public void TimeScaleUp()
		{
			Debug.Log("タイムスケール：2倍");
			Time.timeScale = 2;
			spdUpImage.SetActive(true);
		}

		public void TimeScaleInit()
		{
			Debug.Log("タイムスケール：1.0倍");
			Time.timeScale = 1;
			spdUpImage.SetActive(false);
		}
	}
}

/*
 * Plays an opening animation for a window: each assigned canvas group starts at startAlpha, every
 * scale tween replays forward, and when the first tween finishes, all groups return to full
 * opacity.
 */
using UnityEngine;
using uTools;

namespace Sentai {
public class WindowTweenUi : CustomMonoBehaviour
{
	[SerializeField]
	private
	uTweenScale[]
			windowTweens;

	[SerializeField]
	private CanvasGroup[]
			windowCanvasGroups;

	[SerializeField]
	private float
			startAlpha = 0.5f;

	public void WindowTween ()
	{
		for (int i =0; i < windowCanvasGroups.Length; i ++) {
				if (windowCanvasGroups [i] != null) {
						windowCanvasGroups [i].alpha = startAlpha;
				}
		}

		// After one run the listener removes every listener on the first tween's finish event, so
		// each call registers a fresh one-shot handler; windowTweens must hold at least one
		// element.
		windowTweens [0].onFinished.AddListener (() => {
			for (int i =0; i < windowCanvasGroups.Length; i ++) {
				if (windowCanvasGroups [i] != null) {
					windowCanvasGroups [i].alpha = 1f;
				}
			}
			windowTweens [0].onFinished.RemoveAllListeners ();
		});
		for (int i =0; i < windowTweens.Length; i ++) {
			windowTweens [i].RePlay (uTools.PlayDirection.Forward);
		}
	}
}
}

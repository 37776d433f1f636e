/*
 * Base for animated dialogs. OpenDialog activates the object, resets its scale and starts a scale
 * and alpha fade-in on a later frame. CloseDialog plays both in reverse and deactivates the object
 * when the scale fade-out ends. The open and close events fire at once, while the complete events
 * fire from the scale tween callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using uTools;

namespace Sentai
{
	public class BaseDialogUi : CustomMonoBehaviour
	{
		[SerializeField] private WindowAnimation tweenScale = null;
		[SerializeField] protected uTweenAlpha tweenAlpha = null;

		private bool isOpen = false;

		public bool IsOpen
		{
			get
			{
				return isOpen;
			}
		}

		public Action OnDialogOpenEvent;
		public Action OnDialogCloseEvent;

		public Action OnDialogOpenComplateEvent;
		public Action OnDialogCloseComplateEvent;

		public void OpenDialog()
		{
			LogManager.saveLog("ダイアログ開く:" + this.GetType().FullName);

			tweenScale.gameObject.transform.localScale = Vector3.zero;

			tweenScale.enabled = true;
			// The listener clears every onFinished listener, itself included, once the tween
			// finishes.
			tweenAlpha.onFinished.AddListener(() =>
			{
				tweenAlpha.onFinished.RemoveAllListeners();
			});
			tweenAlpha.enabled = true;

			isOpen = true;
			// Activation comes before StartCoroutine because a coroutine cannot start on an
			// inactive GameObject.
			gameObject.SetActive(isOpen);

			if (OnDialogOpenEvent != null)
			{
				OnDialogOpenEvent();
			}

			StartCoroutine(OpenDialogCoroutine());
		}

		public IEnumerator OpenDialogCoroutine()
		{
			// Yielding a plain value resumes the coroutine on the next frame.
			yield return 0.2f;

			tweenScale.fadein(OnDialogOpenComplateEvent);
			tweenAlpha.Play(PlayDirection.Forward);
		}

		public void CloseDialog()
		{
			tweenScale.fadeout(() =>
			{
				gameObject.SetActive(false);
				if (OnDialogCloseComplateEvent != null)
				{
					OnDialogCloseComplateEvent();
				}
			});

			tweenAlpha.onFinished.AddListener(() =>
			{
				tweenAlpha.onFinished.RemoveAllListeners();
			});
			tweenAlpha.Play(PlayDirection.Reverse);

			// Cleared at once, before the fade-out finishes, so IsOpen is false while the dialog
			// is still visible.
			isOpen = false;

			if (OnDialogCloseEvent != null)
			{
				OnDialogCloseEvent();
			}
		}
	}
}

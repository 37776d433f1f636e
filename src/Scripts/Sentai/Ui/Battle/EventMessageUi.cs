/*
 * Shows a banner with main and sub text, and for a boss a frame and a sound effect, by playing the
 * Animator's "Open" or "Close" state and calling back once it has played through. Close hides the
 * object and then calls its callback. A Close that arrives while one is running, or while the
 * object is inactive, hides it at once and calls both callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 「バトル」「強敵出現！」などの帯メッセージ
	/// </summary>
	public class EventMessageUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text mainText;

		[SerializeField]
		private Text subText;

		[SerializeField]
		private GameObject bossFrame;

		[SerializeField]
		private Animator animator;

		public readonly string OpenStateName = "Open";
		public readonly string CloseStateName = "Close";

		private bool isClosing;

		// 閉じている途中の Close に渡された完了通知
		private Action closingCallback;

		public void Init(string main, string sub, bool isBoss, Action onOpened)
		{
			// Any close still running is cut off here, and its callback is cleared without being
			// called.
			StopAllCoroutines();
			isClosing = false;
			closingCallback = null;
			gameObject.SetActive(true);
			mainText.text = main;
			subText.text = sub;
			bossFrame.SetActive(isBoss);
			if (isBoss)
			{
				AtomSoundManager.PlaySe(SeCue.Enemy_Effect_Production);
			}
			StartCoroutine(PlayAnimation(OpenStateName, onOpened));
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}

		public void Close(Action onClosed)
		{
			// Deactivating the object stops its coroutines, so the running close never finishes
			// and both callbacks are called here instead, pending one first.
			if (!gameObject.activeInHierarchy || isClosing)
			{
				// 閉じている途中なら、その Close の完了通知も呼ぶ
				gameObject.SetActive(false);
				Action closed = closingCallback + onClosed;
				closingCallback = null;
				if (closed != null)
				{
					closed();
				}
				return;
			}
			isClosing = true;
			closingCallback = onClosed;
			StopAllCoroutines();
			StartCoroutine(PlayAnimation(CloseStateName, () =>
			{
				isClosing = false;
				gameObject.SetActive(false);
				Action closing = closingCallback;
				closingCallback = null;
				if (closing != null)
				{
					closing();
				}
			}));
		}

		private IEnumerator PlayAnimation(string stateName, Action onFinished)
		{
			animator.Play(stateName, -1, 0f);
			// Waiting one frame lets the Animator enter the new state; before that, normalizedTime
			// may still belong to the previous state.
			yield return null;
			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}

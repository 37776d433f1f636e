/*
 * Shows the name and description of an activated legendia with an open animation, and calls
 * onOpened when the animation finishes. The close guide starts hidden, and clicks are ignored
 * until SetClickClose shows it. SetClickClose also replaces the close callback that Init stored.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 発動したレジェンディアの記憶の表示
	/// </summary>
	public class LegendMemoryUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Text legendiaName;

		[SerializeField]
		private Text description;

		[SerializeField]
		private GameObject closeGuide;

		[SerializeField]
		private Animator animator;

		public readonly string OpenStateName = "Open";

		private Action onClickClose;

		public Legendia legendia { get; private set; }

		public void Init(Legendia legendia, Action onClickClose, Action onOpened)
		{
			this.legendia = legendia;
			this.onClickClose = onClickClose;
			MLegendia mLegendia = legendia.uLegendia.mLegendia;
			legendiaName.text = mLegendia.name;
			description.text = mLegendia.eDescription;
			closeGuide.SetActive(false);
			gameObject.SetActive(true);
			StopAllCoroutines();
			StartCoroutine(OpenAnimation(onOpened));
		}

		private IEnumerator OpenAnimation(Action onOpened)
		{
			animator.Play(OpenStateName, -1, 0f);
			yield return null;
			// One frame is yielded first so the state info belongs to the Open state. The loop
			// ends once one pass completes.
			while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}
			if (onOpened != null)
			{
				onOpened();
			}
		}

		public void SetClickClose(Action onClickClose)
		{
			this.onClickClose = onClickClose;
			closeGuide.SetActive(true);
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}

		public void OnClickClose()
		{
			// Clicks before SetClickClose has shown the guide do nothing.
			if (!closeGuide.activeSelf)
			{
				return;
			}
			AtomSoundManager.PlaySe(SeCue.button_touch);
			gameObject.SetActive(false);
			// Cleared before the call, so a callback that calls Init again keeps the new handler
			// it sets.
			Action callback = onClickClose;
			onClickClose = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}

/*
 * Passes a sprite to the card's logo image and exposes the navigation animator. It also relays the
 * arrow animation's end, raised by an animation event calling OnFinishedNavigationArrowAnimation,
 * to whoever set the Action field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// カード上のナビゲーション矢印とロゴのアニメーション
	/// </summary>
	public class NavigationAnimation : CustomMonoBehaviour
	{
		[SerializeField]
		private Animator navigationAnimator;

		[SerializeField]
		private Image logo;

		public Animator NavigationAnimator { get { return navigationAnimator; } }

		/// <summary>矢印のアニメーションが終わった時（アニメーションイベントから）</summary>
		public Action OnFinishedNavigationArrowAnimationEvent;

		public void ChanageLogoSprite(Sprite sprite)
		{
			logo.sprite = sprite;
		}

		/// <summary>
		/// This is the target of the animation event; without a handler assigned, the event does
		/// nothing.
		/// </summary>
		public void OnFinishedNavigationArrowAnimation()
		{
			if (OnFinishedNavigationArrowAnimationEvent != null)
			{
				OnFinishedNavigationArrowAnimationEvent();
			}
		}
	}
}

/*
 * Asks for parental consent before a purchase and passes the consent or do-not-buy tap to
 * subscribers, each with its own sound.
 */
using System;

namespace Sentai
{
	/// <summary>
	/// 未成年の購入時に親権者の同意を求めるダイアログ
	/// </summary>
	public class ParentalConsentDialog : BaseDialogUi
	{
		public event Action OnClickConsentEvent;
		public event Action OnClickDoNotBuyEvent;

		/// <summary>
		/// 同意して購入
		/// </summary>
		public void OnClickConsent()
		{
			// The touch sound plays even when no handler is subscribed.
			AtomSoundManager.PlaySe(SeCue.button_touch);
			if (OnClickConsentEvent != null)
			{
				OnClickConsentEvent();
			}
		}

		/// <summary>
		/// 購入しない
		/// </summary>
		public void OnClickDoNotBuy()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			if (OnClickDoNotBuyEvent != null)
			{
				OnClickDoNotBuyEvent();
			}
		}
	}
}

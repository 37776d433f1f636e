/*
 * Shows the entered birth date for confirmation and passes the yes and no taps to subscribers,
 * playing a touch or cancel sound first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 入力した生年月日の確認ダイアログ
	/// </summary>
	public class BirthdayConfirmationDialog : BaseDialogUi
	{
		[SerializeField]
		private Text birthdayText;

		public event Action OnClickYesEvent;
		public event Action OnClickNoEvent;

		public void Initialize(int year, int month, int day)
		{
			// The format string comes from external text, with a fallback passed in, and is filled
			// with the arguments in year, month, day order.
			birthdayText.text = string.Format(TextManager.GetExternalConstText("BirthdayConfirmFormat", "{0}年{1}月{2}日"), year, month, day);
		}

		public void OnClickYes()
		{
			// The sound plays even when nobody has subscribed to the event.
			AtomSoundManager.PlaySe(SeCue.button_touch);
			if (OnClickYesEvent != null)
			{
				OnClickYesEvent();
			}
		}

		public void OnClickNo()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			if (OnClickNoEvent != null)
			{
				OnClickNoEvent();
			}
		}
	}
}

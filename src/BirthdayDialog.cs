/*
 * Builds a birth date from three dropdown indices and accepts OK only when that date exists in the
 * calendar and is not later than today. A rejected OK plays the cancel sound and raises no event.
 * The same conversion from index to value backs both the public properties and the check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 生年月日の入力ダイアログ。年・月・日はドロップダウンの選択位置から決まる
	/// </summary>
	public class BirthdayDialog : BaseDialogUi
	{
		[SerializeField]
		private Dropdown yearDropdown;
		[SerializeField]
		private Dropdown monthDropdown;
		[SerializeField]
		private Dropdown dayDropdown;
		[SerializeField]
		private int firstYear = 1900;

		public event Action OnClickOkEvent;
		public event Action OnClickCancelEvent;

		/// <summary>
		/// Each value comes from the option index, not the option label. With firstYear 1900, index
		/// 100 gives 2000; month and day index 0 give 1.
		/// </summary>
		public int YearValue { get { return firstYear + yearDropdown.value; } }
		public int MonthValue { get { return monthDropdown.value + 1; } }
		public int DayValue { get { return dayDropdown.value + 1; } }

		/// <summary>
		/// 実在し、今日以前の日付か
		/// </summary>
		public bool IsValidDate()
		{
			// The month is checked first because DateTime.DaysInMonth throws for a month above 12.
			// A day past the month's end is refused, for example day 30 in February 2001 where
			// DaysInMonth returns 28.
			if (MonthValue > 12 || DayValue > DateTime.DaysInMonth(YearValue, MonthValue))
			{
				return false;
			}
			// Dates after today are refused, so a birth date of today is still valid.
			return new DateTime(YearValue, MonthValue, DayValue) <= DateTime.Today;
		}

		public void OnClickOk()
		{
			if (!IsValidDate())
			{
				AtomSoundManager.PlaySe(SeCue.button_cancel);
				return;
			}
			AtomSoundManager.PlaySe(SeCue.button_touch);
			if (OnClickOkEvent != null)
			{
				OnClickOkEvent();
			}
		}

		public void OnClickCancel()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			if (OnClickCancelEvent != null)
			{
				OnClickCancelEvent();
			}
		}
	}
}

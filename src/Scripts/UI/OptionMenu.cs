/*
 * The home option menu turns each button click into a public event for outside handlers and opens
 * settings dialogs on top of itself. Each Open method initializes its dialog where needed and
 * returns a coroutine that ends only once the dialog is closed. CloseOptionDialog closes one open
 * sub dialog, checked in a fixed order, and closes the menu itself only when none is open.
 * Repeated calls therefore close dialogs one at a time before the menu.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// ホームのオプションメニュー。各設定ダイアログはメニューの上に開く
	/// </summary>
	public class OptionMenu : BaseDialogUi
	{
		[SerializeField]
		private ImageQualityDialog imageQualityDialog;
		[SerializeField]
		private SoundSettingDialog soundSettingDialog;
		[SerializeField]
		private PushDialog pushDialog;
		[SerializeField]
		private HelpDialog helpDialog;
		[SerializeField]
		private BaseDialogUi gemDialog;
		[SerializeField]
		private BaseDialogUi takeOverDialog;

		public event Action OnClickTosEvent;
		public event Action OnClickSettlementEvent;
		public event Action OnClickTransactionEvent;
		public event Action OnClickDeviceChangeEvent;
		public event Action OnClickReferenceEvent;
		public event Action OnClickCopyrightEvent;
		public event Action OnClickTitleEvent;
		public event Action OnClickVGemEvent;
		public event Action OnClickTakeoverEvent;
		public event Action OnClickHelpEvent;
		public event Action OnClickImageQualityEvent;
		public event Action OnClickSoundSettingEvent;
		public event Action OnClickPushEvent;
		public event Action OnClickCloseEvent;

		/// <summary>
		/// Each handler raises its event only when something is subscribed; a click with no
		/// listener does nothing.
		/// </summary>
		public void OnClickTos() { Raise(OnClickTosEvent); }
		public void OnClickSettlement() { Raise(OnClickSettlementEvent); }
		public void OnClickTransaction() { Raise(OnClickTransactionEvent); }
		public void OnClickDeviceChange() { Raise(OnClickDeviceChangeEvent); }
		public void OnClickReference() { Raise(OnClickReferenceEvent); }
		public void OnClickCopyright() { Raise(OnClickCopyrightEvent); }
		public void OnClickTitle() { Raise(OnClickTitleEvent); }
		public void OnClickVGem() { Raise(OnClickVGemEvent); }
		public void OnClickTakeover() { Raise(OnClickTakeoverEvent); }
		public void OnClickHelp() { Raise(OnClickHelpEvent); }
		public void OnClickImageQuality() { Raise(OnClickImageQualityEvent); }
		public void OnClickSoundSetting() { Raise(OnClickSoundSettingEvent); }
		public void OnClickPush() { Raise(OnClickPushEvent); }
		public void OnClickClose() { Raise(OnClickCloseEvent); }

		private void Raise(Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		/// <summary>
		/// 開いている設定ダイアログを閉じる。無ければメニューを閉じる
		/// </summary>
		public void CloseOptionDialog()
		{
			// Checked in this order, and only the first open dialog is closed. For example, with
			// both sound and help open, this call closes only sound.
			BaseDialogUi[] dialogs = { imageQualityDialog, soundSettingDialog, pushDialog, helpDialog, gemDialog, takeOverDialog };
			for (int i = 0; i < dialogs.Length; i++)
			{
				if (dialogs[i] != null && dialogs[i].IsOpen)
				{
					dialogs[i].CloseDialog();
					return;
				}
			}
			CloseDialog();
		}

		/// <summary>
		/// Initialize runs right away. The dialog itself opens only when the returned enumerator is
		/// first stepped, because OpenSubDialog is an iterator.
		/// </summary>
		public IEnumerator OpenImageQualityDialog()
		{
			imageQualityDialog.Initialize();
			return OpenSubDialog(imageQualityDialog);
		}

		public IEnumerator OpenSoundSettingDialog()
		{
			soundSettingDialog.Initialize();
			return OpenSubDialog(soundSettingDialog);
		}

		public IEnumerator OpenPushDialog()
		{
			pushDialog.Initialize();
			return OpenSubDialog(pushDialog);
		}

		public IEnumerator OpenHelpDialog()
		{
			helpDialog.Initialize();
			return OpenSubDialog(helpDialog);
		}

		/// <summary>
		/// The gem and take-over dialogs are opened without an Initialize call.
		/// </summary>
		public IEnumerator OpenGemDialog()
		{
			return OpenSubDialog(gemDialog);
		}

		public IEnumerator OpenTakeOverDialog()
		{
			return OpenSubDialog(takeOverDialog);
		}

		/// <summary>
		/// 設定ダイアログを開き、閉じられるまで待つ
		/// </summary>
		private IEnumerator OpenSubDialog(BaseDialogUi dialog)
		{
			// Polls IsOpen each frame. If the dialog is already closed at the first check, the
			// coroutine ends at once.
			dialog.OpenDialog();
			while (dialog.IsOpen)
			{
				yield return null;
			}
		}
	}
}

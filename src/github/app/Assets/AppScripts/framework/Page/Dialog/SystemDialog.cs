/*
 * A persistent singleton dialog that shows a title and message with either one centre button or a
 * left and right pair. Each open method positions the window at the given height and shows the
 * matching buttons. It then restarts the scale and alpha fade-ins, replaces the button listeners
 * and moves the window to the end of its siblings. The button handlers only run the caller's
 * callback and play a sound, so closing is left to the caller. CloseDialog fades the window out,
 * hides it and then runs the callback stored in onFinishClose.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Sentai;
using System;
using uTools;

namespace Sentai
{
	/// <summary>
	/// システムダイアログ
	/// </summary>
	public class SystemDialog : SingletonMonoBehaviour<SystemDialog>
	{
		/// <summary>
		/// ボタン上表示座標固定値
		/// </summary>
		public static readonly float TOP = 250f;
		/// <summary>
		/// ボタン下表示座標固定値
		/// </summary>
		public static readonly float BOTTOM = -250f;

		[SerializeField]
		private Text title;
		[SerializeField]
		private Text message;
		[SerializeField]
		private Button buttonLeft;
		[SerializeField]
		private Button buttonCenter;
		[SerializeField]
		private Button buttonRight;
		[SerializeField]
		private WindowAnimation tweenScale;
		[SerializeField]
		private uTweenAlpha tweenAlpha;
		private bool isOpen;

		/// <summary>
		/// Set by CloseDialog and invoked when the fade-out ends.
		/// </summary>
		private Action	onFinishClose;

		#region property

		public static bool IsOpen
		{
			get { return SingletonMonoBehaviour<SystemDialog>.Instance.isOpen; }
		}

		#endregion

		private void AwakeSingleton()
		{
			DontDestroyOnLoad(gameObject);
			gameObject.SetActive(false);

			this.tweenScale.transform.localScale = Vector3.zero;
		}

		private void OnStartAppearAnimation()
		{}

		private void OnFinishAppearAnimation()
		{}

		private void OnStartDisappearAnimation()
		{}

		/// <summary>
		/// Hides the window, then runs the stored close callback if one was given.
		/// </summary>
		private void OnFinishDisappearAnimation()
		{
			this.gameObject.SetActive( false );

			if( onFinishClose != null )
			{
				onFinishClose();
			}
		}
		#region static method

		/// <summary>
		/// ボタンが一つのダイアログ表示
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="message">メッセージ</param>
		/// <param name="onClickCenterButton">ボタンタッチ時のコールバック</param>
		/// <param name="height">ダイアログの表示座標</param>
		public static void OpenDialogOneButton(string title, string message, UnityAction onClickCenterButton, float height = 0f)
		{
			LogManager.saveLog("OneButton " + title + ":" + message);
			// Every call reuses the same instance, so opening again while the dialog is open
			// simply reconfigures the visible window.
			var dialog = SingletonMonoBehaviour<SystemDialog>.Instance;

			// Only the vertical position changes; TOP and BOTTOM are ready-made values for height.
			dialog.transform.localPosition = new Vector3(0f, height, 0f);
			dialog.gameObject.SetActive( true );
			dialog.buttonLeft.gameObject.SetActive( false );
			dialog.buttonCenter.gameObject.SetActive( true );
			dialog.buttonRight.gameObject.SetActive( false );

			//オープン処理
			dialog.tweenScale.gameObject.transform.localScale = Vector3.zero;
			dialog.tweenScale.enabled = true;
			//開くアニメーション
			dialog.tweenScale.fadein(null);
			dialog.tweenAlpha.onFinished.AddListener(delegate()
			                                         {
				//フェードインが終了したら、全てのイベントを削除する
				dialog.tweenAlpha.onFinished.RemoveAllListeners();
			});

			dialog.tweenAlpha.enabled = true;
			dialog.tweenAlpha.Play( PlayDirection.Forward );

			dialog.title.text = title;
			dialog.message.text = message;
			// Removing old listeners first keeps a callback from an earlier opening from firing
			// too.
			dialog.buttonCenter.onClick.RemoveAllListeners();
			dialog.buttonCenter.onClick.AddListener( () => 
			                                        {
				onClickCenterButton();
				AtomSoundManager.PlaySe(SeCue.button_touch);
			} );
			dialog.isOpen = true;

			// Unity UI draws later siblings on top, so the dialog covers other windows under the
			// same parent.
			dialog.transform.SetAsLastSibling();
		}

		/// <summary>
		/// ボタンが二つのダイアログ表示
		/// </summary>
		/// <param name="title">タイトル</param>
		/// <param name="message">メッセージ</param>
		/// <param name="onClickButtonRight">右ボタンタッチ時のコールバック</param>
		/// <param name="onClickButtonLeft">左ボタンタッチ時のコールバック</param>
		/// <param name="height">ダイアログの表示座標</param>
		public static void OpenDialogTwoButtons(string title, string message, UnityAction onClickButtonRight, UnityAction onClickButtonLeft, float height = 0f)
		{
			LogManager.saveLog("TwoButton " + title + ":" + message);
			var dialog = SingletonMonoBehaviour<SystemDialog>.Instance;

			dialog.transform.localPosition = new Vector3( 0f, height, 0f );
			dialog.gameObject.SetActive( true );
			dialog.buttonLeft.gameObject.SetActive( true );
			dialog.buttonCenter.gameObject.SetActive( false );
			dialog.buttonRight.gameObject.SetActive( true );

			//オープン処理
			dialog.tweenScale.gameObject.transform.localScale = Vector3.zero;
			dialog.tweenScale.enabled = true;
			//開くアニメーション
			dialog.tweenScale.fadein(null);
			dialog.tweenAlpha.onFinished.AddListener(delegate()
			                                         {
				//フェードインが終了したら、全てのイベントを削除する
				dialog.tweenAlpha.onFinished.RemoveAllListeners();
			});

			dialog.tweenAlpha.enabled = true;
			dialog.tweenAlpha.Play( PlayDirection.Forward );


			dialog.title.text = title;
			dialog.message.text = message;
			dialog.buttonLeft.onClick.RemoveAllListeners();
			dialog.buttonRight.onClick.RemoveAllListeners();
			// The left button is the cancel side: it logs NG and plays the cancel sound, while the
			// right button logs OK and plays the touch sound.
			dialog.buttonLeft.onClick.AddListener( () =>
			                                      {
				LogManager.saveLog("NG Button");
				onClickButtonLeft();
				AtomSoundManager.PlaySe(SeCue.button_cancel);
			});
			dialog.buttonRight.onClick.AddListener( () => 
			                                       {
				LogManager.saveLog("OK Button");
				onClickButtonRight();
				AtomSoundManager.PlaySe(SeCue.button_touch);
			});
			dialog.isOpen = true;
			dialog.transform.SetAsLastSibling();
		}

		/// <summary>
		/// ダイアログ閉じる
		/// </summary>
		/// <param name="onFinished">閉じ終わったら通過するコールバック</param>
		public static void CloseDialog(Action onFinished)
		{
			var dialog = SingletonMonoBehaviour<SystemDialog>.Instance;

			//クローズアニメーション
			dialog.tweenScale.fadeout(delegate ()
			{
				// The delegate reads the field when the fade-out ends rather than capturing the
				// argument, so it sees the value assigned below provided the fade-out completes
				// later.
				if( dialog.onFinishClose != null )
				{
					dialog.onFinishClose();
				}
                    //フェードアウトが終了したらこのダイアログも非表示にしてあげる
                    dialog.gameObject.SetActive( false );
			});
			dialog.tweenAlpha.onFinished.AddListener(delegate()
			                                         {
				//フェードアウトが終了したら、全てのイベントを削除する
				dialog.tweenAlpha.onFinished.RemoveAllListeners();
			});

			dialog.tweenAlpha.Play( PlayDirection.Reverse );

			// A later CloseDialog call made before the fade-out ends replaces this callback.
			dialog.onFinishClose = onFinished;
			// The flag is cleared immediately, so IsOpen is false while the window is still fading
			// out.
			dialog.isOpen = false;
		}

		/// <summary>
		/// ダイアログ閉じる
		/// </summary>
		public static void CloseDialog()
		{
			// Closes with no completion callback, which clears any callback stored earlier.
			CloseDialog( null );
		}

		#endregion
	}
}

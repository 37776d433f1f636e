/*
 * A single persistent dialog offers two actions: send a RecoverVEnergyDto request, or leave for
 * another scene with a flag set. OpenDialog and CloseDialog are static and act on the one
 * Instance. They run a scale tween and an alpha tween together, update isOpen and fire the
 * optional hooks. Each button handler plays a sound and calls CloseDialog, and the recover and box
 * handlers do their work in its OnFinish callback. AwakeSingleton must have hidden the object and
 * zeroed its scale before the first open.
 */
using UnityEngine;
using System;
using System.Linq;
using UnityEngine.UI;

namespace Sentai
{
	public class RecoverVenergyDialog : SingletonMonoBehaviour<RecoverVenergyDialog>
	{
		// --------------------------------------------------- //
		[SerializeField]
		protected WindowAnimation	tweenScale;
		[SerializeField]
		protected uTools.uTweenAlpha	tweenAlpha;

		[SerializeField]
		private Text messageText;
		[SerializeField]
		private Text vGemText;

		/// <summary>
		/// Becomes false as soon as a close starts, before the fade-out ends, so IsOpen can read
		/// false while the dialog is still visible.
		/// </summary>
		private	bool	isOpen = false;
		public static bool IsOpen {
			get {
				return SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.isOpen;
			}
		}

		/// <summary>
		/// The hooks are optional: OnDialogOpenEvent fires after the texts are set,
		/// OnDialogOpenComplateEvent goes to the fade-in, and OnDialogCloseComplateEvent runs after
		/// the fade-out hides the object.
		/// </summary>
		public System.Action OnDialogOpenEvent;
		public System.Action OnDialogCloseEvent;
		public System.Action OnDialogOpenComplateEvent;
		public System.Action OnDialogCloseComplateEvent;

		//----------------------------------------------------------------------------------
		private void AwakeSingleton()
		{
			// The object persists across scene loads and starts inactive at zero scale, so the
			// first fade-in grows from nothing.
			DontDestroyOnLoad (this.gameObject);
			this.gameObject.SetActive (false);

			tweenScale.transform.localScale = Vector3.zero;
		}

		//----------------------------------------------------------------------------------
		public static void OpenDialog()
		{
			LogManager.saveLog("ダイアログ開く:" + SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.GetType().FullName);

			// The scale is reset on every open so the fade-in starts collapsed whatever scale the
			// last close left behind.
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenScale.gameObject.transform.localScale = Vector3.zero;
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenScale.enabled = true;
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenScale.fadein (SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.OnDialogOpenComplateEvent);

			// When the fade ends, this one-shot listener clears every onFinished listener,
			// including itself, so listeners added on each open and close do not pile up.
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.onFinished.AddListener(()=> {
				SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.onFinished.RemoveAllListeners();
			});
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.enabled = true;
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.Play (uTools.PlayDirection.Forward);

			// isOpen is set first and then passed to SetActive, which activates the object.
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.isOpen = true;
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.gameObject.SetActive(SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.isOpen);

			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.messageText.text = TextManager.GetExternalConstText("RecoverVenergyConfirmation","回復アイテムを所持していればBOX画面で使用できます。\n\nまたは、Vジェムを10個使えばすぐに回復できます。");
			// The gem count is read from the user info once at open time and is not refreshed
			// while the dialog stays open.
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.vGemText.text = PlayerManager.UserInfo.gemQuantity.ToString() + "個";


			if (SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.OnDialogOpenEvent != null) {
				SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.OnDialogOpenEvent();
			}
		}

		//----------------------------------------------------------------------------------
		public static void CloseDialog(System.Action OnFinish=null)
		{
			// The object stays active during the fade-out and is deactivated only in this
			// callback, after which the close-complete hook runs.
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenScale.fadeout(()=>{
				SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.gameObject.SetActive(false);
				if (SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.OnDialogCloseComplateEvent != null) {
					SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.OnDialogCloseComplateEvent();
				}
			});

			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.onFinished.AddListener (() => {
				SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.onFinished.RemoveAllListeners ();
			});
			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.tweenAlpha.Play (uTools.PlayDirection.Reverse);

			SingletonMonoBehaviour<RecoverVenergyDialog>.Instance.isOpen = false;

			// OnFinish is called straight after the reverse tweens start, not from the fade-out
			// callback.
			if (OnFinish != null) {
				OnFinish ();
			}
		}

		//----------------------------------------------------------------------------------
		public void OnClickRecover()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			CloseDialog(() =>
				{
					// The queue pack gets an empty completion callback and null as its second
					// argument.
					RequestQueuePack reqeustQueuePack = Api.CreateReqeustQueuePack(()=>{
					}, null);

					var requestDto = new RecoverVEnergyDto();
					// UpdateRecoverVEnergy is registered as the handler for the ShopForm response
					// of this request.
					Api.AddReqeustQueueData<ShopForm>(reqeustQueuePack, requestDto, UpdateRecoverVEnergy);
					Api.StartReqeustQueuePack(reqeustQueuePack);
				});
		}

		//----------------------------------------------------------------------------------
		public void OnClickBox()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			CloseDialog(() =>
				{
					// The static flag is set before the scene change so that code running after
					// the switch can read it.
					SceneChangeManager.RecoverVEnergyToBoxScene = true;
					SceneChangeManager.SceneChange (SceneID.Home, SceneID.Present);
				});
		}

		//----------------------------------------------------------------------------------
		public void UpdateRecoverVEnergy(ShopForm shopForm)
		{
			// The result text comes from the external constants, with the inline string as
			// fallback, and is shown in a one-button SystemDialog that closes itself.
			string messageForUser = TextManager.GetExternalConstText("RecoverVenergyResult","Vエナジーを回復しました");
			SystemDialog.OpenDialogOneButton(
				"確認",
				messageForUser,
				() => {SystemDialog.CloseDialog();},
				0f);
		}

		//----------------------------------------------------------------------------------
		public void OnClickCancel()
		{
			AtomSoundManager.PlaySe (SeCue.button_cancel);
			// Cancel only closes the dialog, with no OnFinish action.
			CloseDialog ();
		}
	}
}

/*
 * A persistent singleton dialog that shows the player's gem count and offers to go to the gem
 * purchase page. OpenDialog resets the window's scale, starts the scale and alpha fade-ins, marks
 * the dialog open, fills the gem text and raises OnDialogOpenEvent. CloseDialog plays both fades
 * in reverse, clears isOpen at once, and hides the object only when the scale fade-out ends. The
 * purchase and cancel handlers each play a sound effect and then close the dialog. Callers may
 * assign the four Action fields to hear about opening, closing and the end of each animation.
 */
using Sentai;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
	/// <summary>
	/// ショップ案内ダイアログ
	/// </summary>
	public class ShopIntroductionDialog : SingletonMonoBehaviour<ShopIntroductionDialog>
	{
		[SerializeField]
		protected WindowAnimation tweenScale;
		[SerializeField]
		protected uTweenAlpha tweenAlpha;
		[SerializeField]
		private Text vGemText;
		private bool isOpen;

		/// <summary>
		/// These hooks are optional; each one is null-checked before it is invoked.
		/// </summary>
		public Action OnDialogOpenEvent;
		public Action OnDialogCloseEvent;
		public Action OnDialogOpenComplateEvent;
		public Action OnDialogCloseComplateEvent;



		#region property

		public static bool IsOpen
		{
			get { return SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.isOpen; }
		}

		#endregion

		private void AwakeSingleton()
		{
			DontDestroyOnLoad(gameObject);
			gameObject.SetActive(false);

			// Starting at zero scale lets the first fadein grow the window from nothing.
			this.tweenScale.transform.localScale = Vector3.zero;
		}

		#region static method

		/// <summary>
		/// ダイアログ開く.
		/// </summary>
		public static void OpenDialog()
		{
			LogManager.saveLog("ダイアログ開く:" + Instance.GetType().FullName);
			//オープン処理.
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenScale.gameObject.transform.localScale = Vector3.zero;
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenScale.enabled = true;
			//開くアニメーション.
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenScale.fadein(SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogOpenComplateEvent);
			// The listener removes every onFinished listener, itself included, once the tween
			// ends, so listeners do not pile up over repeated opens.
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.onFinished.AddListener(delegate()
			{
				//フェードインが終了したら、全てのイベントを削除する.
				SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.onFinished.RemoveAllListeners();
			});

			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.enabled = true;
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.Play(PlayDirection.Forward);
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.isOpen = true;
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.gameObject.SetActive(SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.isOpen);

			//所持Gem表示.
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.vGemText.text = PlayerManager.UserInfo.gemQuantity.ToString() + "個";

			//開いた時のevent設定がされていたら実行.
			if (SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogOpenEvent != null)
			{
				SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogOpenEvent();
			}
		}

		/// <summary>
		/// ダイアログ閉じる.
		/// </summary>
		public static void CloseDialog()
		{
			//クローズアニメーション.
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenScale.fadeout(() =>
			{
				//フェードアウトが終了したらこのダイアログも非表示にしてあげる.
				SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.gameObject.SetActive(false);
				if (SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogCloseComplateEvent != null)
                {
                    SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogCloseComplateEvent();
                }
			});
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.onFinished.AddListener(delegate()
			{
				//フェードアウトが終了したら、全てのイベントを削除する.
				SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.onFinished.RemoveAllListeners();
			});

			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.tweenAlpha.Play(PlayDirection.Reverse);

			// The flag is cleared before the fade-out finishes, so IsOpen is already false while
			// the window is still animating out.
			SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.isOpen = false;

			//閉じた時のeventが設定されていたら実行.
			if (SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogCloseEvent != null)
			{
				SingletonMonoBehaviour<ShopIntroductionDialog>.Instance.OnDialogCloseEvent();
			}
		}

		#endregion

		/// <summary>
		/// 課金ボタン選択時.
		/// </summary>
		public void OnClickPurchase()
		{
			//se再生.
			AtomSoundManager.PlaySe(SeCue.button_touch);

			//ショップページに飛ぶ.
			if(SceneManager.CurrentSceneId != SceneID.Shop){
				// Records the current scene as ShopReturnPage and selects Billing mode before
				// changing to the Shop scene.
				SceneChangeManager.ShopReturnPage = SceneManager.CurrentSceneId;
				SceneChangeManager.SetShopMode = SceneChangeManager.ShopMode.Billing; // 課金シーンへ移動
				SceneChangeManager.SceneChange (SceneManager.CurrentSceneId, SceneID.Shop);
			}else{
				// ショップ画面ならgemページタブへ.
				List<int> newItems = ShopItemManager.GetEventIdList ();
				// ChangeTab is called for each entry equal to 2, so with several matches the last
				// index wins; for [0, 2, 5] it switches to tab 1.
				for (int i = 0; i < newItems.Count; ++i) {
					if(newItems[i] == 2){
						ShopManager.ChangeTab(i);
					}
				}
			}

			// The dialog closes in both branches, after the scene change or tab switch has been
			// requested.
			CloseDialog ();
		}

		/// <summary>
		/// キャンセルボタン選択時.
		/// </summary>
		public void OnClickCancel()
		{
			// キャンセルseを再生.
			AtomSoundManager.PlaySe(SeCue.button_cancel);

			CloseDialog ();
		}
	}
}

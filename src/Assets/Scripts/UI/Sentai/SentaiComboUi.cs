/*
 * Drives three effects for a matched-team combo: a flash animation played after a delay, a logo
 * that slides across the screen, and a logo zoomed in on its own canvas and camera. Each Play
 * method takes a duration and a finish callback. The flash runs in a coroutine that polls the
 * Animator, while the two logo effects set one duration on every uTweener of their object and
 * report completion through onFinished. The zoom logo is moved onto a separate canvas and stays
 * there after it finishes, so RemoveZoomLogo must be called afterwards to move it back and hide
 * that canvas and camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
	public class SentaiComboUi : CustomMonoBehaviour
	{
		/// <summary>
		/// Filled in by OnValidate when it is left empty.
		/// </summary>
		[SerializeField]
		private Canvas sentaiComboCanvas;
		[SerializeField]
		private Animator comboAnimation;
		[SerializeField]
		private Image scrollLogo;
		[SerializeField]
		private Image scrollWhiteBack;
		[SerializeField]
		private uTweener scrollLogoAnimation;
		[SerializeField]
		private Image zoomUpLogo;
		[SerializeField]
		private uTweener zoomUpLogoAnimation;

		/// <summary>
		/// OnValidate runs in the editor when the component is loaded or edited; it finds the
		/// canvas by object name and leaves the field null if no object has that name.
		/// </summary>
		public void OnValidate()
		{
			if (this.sentaiComboCanvas == null)
			{
				var obj = GameObject.Find("SentaiComboLogoCanvas");
				if (obj != null)
				{
					this.sentaiComboCanvas = obj.GetComponent<Canvas>();
				}
			}
		}

		/// <summary>
		/// 戦隊一致力全体を光らせるアニメーションを再生する
		/// </summary>
		/// <param name="duration">かかる時間</param>
		/// <param name="finishCallback">終了コールバック</param>
		public void PlayComboFlashAnimation(float duration, Action finishCallback)
		{
			// SE再生
			AtomSoundManager.PlaySe(SeCue.battle_flash);
			// The coroutine belongs to this component, so deactivating this GameObject stops it
			// and the finish callback never runs.
			this.StartCoroutine(PlayComboAnimation(duration, finishCallback));
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		private IEnumerator PlayComboAnimation(float duration, Action finishCallback)
		{
			// duration is a delay before the animation starts, not its length; the body ends in
			// break, so the loop runs once.
			while(true)
			{
				// かかる時間待つ
				yield return new WaitForSeconds(duration);
				// アニメーション開始
				this.comboAnimation.gameObject.SetActive(true);
				// 一フレーム待ち
				yield return new WaitForEndOfFrame();
				// アニメーション再生
				this.comboAnimation.Play("Vsp_Ef_Animation", 0, 0);
				// 一フレーム待ち
				yield return new WaitForEndOfFrame();
				// アニメーションが完了するまで待つ
				AnimatorStateInfo stateInfo = this.comboAnimation.GetCurrentAnimatorStateInfo(0);
				// normalizedTime reaches 1.0 when the state has played through once; e.g. a
				// two-second clip ends this wait after about two seconds, checked once per frame.
				while (stateInfo.normalizedTime < 1.0f)
				{
					// から1フレーム待つ
					yield return new WaitForEndOfFrame();
					// ステートを取得
					stateInfo = this.comboAnimation.GetCurrentAnimatorStateInfo(0);
				}
				// 終了コールバック呼び出し
				finishCallback();
				// 非アクティブ
				this.comboAnimation.gameObject.SetActive(false);
				break;
			}
		}

		/// <summary>
		/// 戦隊一致animation終了
		/// </summary>
		public void FinishComboAnimation()
		{
		}

		/// <summary>
		/// ロゴのスクロールアニメーションを再生する.
		/// </summary>
		public void PlaySlideLogoAnimation(float duration, int sentaiId, bool isWhiteBack, Action finishCallback)
		{
			//ロゴを取得
			scrollLogo.sprite = SentaiLogoManager.GetSentaiLogo(sentaiId);

			//白無背景の表示非表示
			scrollWhiteBack.gameObject.SetActive(isWhiteBack);

			//アニメーション再生
			scrollLogoAnimation.gameObject.SetActive(true);
			// Clearing the listeners drops the callback from any earlier call, so only this call's
			// callback fires.
			scrollLogoAnimation.onFinished.RemoveAllListeners();
			scrollLogoAnimation.onFinished.AddListener(() =>
				{
					// アニメーション終了。
					finishCallback();
					scrollLogoAnimation.gameObject.SetActive(false);
				});
			// Every tweener on the object gets the same duration so that they finish together; the
			// callback hangs on the onFinished of scrollLogoAnimation itself.
			uTweener[] animations = scrollLogoAnimation.GetComponents<uTweener>();
			var animCount = animations.Length;
			for (int i = 0; i < animCount; i++)
			{
				animations[i].duration = duration;
				// 再生
				animations[i].RePlay(PlayDirection.Forward);
			}

			// The mask scrolls for the same duration as the logo slide.
			if(!isWhiteBack)
			{
				// 背景カラーが有るときはロゴがスクロールする際にマスクをかける
				HandsUi.PlaySentaiComboMaskScroll(duration);
			}
		}

		/// <summary>
		/// 一致力発動ロゴのズームアニメーションを再生する
		/// </summary>
		public void PlayZoomLogoAnimation(float duration, int sentaiId, Action finishCallback)
		{
			uTweener[] animations;
			var animCount = 0;

			//ロゴを手前に持ってくるためにカメラを有効化
			//sentaiComboCanvasはPrefabで非表示状態なので、ここで表示
			sentaiComboCanvas.gameObject.SetActive(true);
			// The canvas and its camera stay on until RemoveZoomLogo turns them off.
			sentaiComboCanvas.worldCamera.gameObject.SetActive(true);
			sentaiComboCanvas.planeDistance = 4.5f;
			// worldPositionStays false keeps the logo's local position, rotation and scale
			// relative to its new parent.
			zoomUpLogo.transform.SetParent(sentaiComboCanvas.transform, false);

			// カメラパラメーターを先に検出されたカメラと合わせる
			if (sentaiComboCanvas.worldCamera != null)
			{
				// Copying the battle camera's clip planes gives the logo camera the same depth
				// range.
				sentaiComboCanvas.worldCamera.nearClipPlane = BattleManager.CameraControl.GetCamera().nearClipPlane;
				sentaiComboCanvas.worldCamera.farClipPlane = BattleManager.CameraControl.GetCamera().farClipPlane;
			}
			//ロゴを持ってくる
			zoomUpLogo.sprite = SentaiLogoManager.GetSentaiLogo(sentaiId);

			//アニメーション再生
			zoomUpLogoAnimation.gameObject.SetActive(true);
			zoomUpLogoAnimation.onFinished.RemoveAllListeners();
			// Unlike the slide logo, this listener deactivates nothing; the logo stays visible
			// until RemoveZoomLogo.
			zoomUpLogoAnimation.onFinished.AddListener(() =>
			{
				// アニメーション終了
				finishCallback();
			});
			animations = zoomUpLogoAnimation.GetComponents<uTweener>();
			animCount = animations.Length;
			for (int i = 0; animCount > i; i++)
			{
				animations[i].duration = duration;
				animations[i].RePlay(PlayDirection.Forward);
			}
		}

		/// <summary>
		/// ズームアップロゴを削除する
		/// </summary>
		public void RemoveZoomLogo()
		{
			//ズームアップロゴを戻す
			zoomUpLogo.transform.SetParent(transform, false);
			// The logo is moved back under this component before its tween object is hidden and
			// the borrowed camera and canvas are switched off.
			zoomUpLogoAnimation.gameObject.SetActive(false);

			//使用したカメラ、Canvasの非表示
			sentaiComboCanvas.worldCamera.gameObject.SetActive(false);
			sentaiComboCanvas.gameObject.SetActive(false);
		}


	}
}

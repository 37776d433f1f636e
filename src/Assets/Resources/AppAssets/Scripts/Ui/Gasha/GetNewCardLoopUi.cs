/*
 * Runs the card-draw reveal as one coroutine, GetNewCardLoop, started per drawn card. It sets up
 * the card models, optionally runs a first-card intro (fade, background lottery, asset loading),
 * then steps the card animator through named states. Between states it waits in WaitPlayAnim or
 * for a tap. OnClickScreen sets the shared isSkip flag that every wait reads, and the sequence
 * clears the flag before each wait. A before card selects the fusion result panel, otherwise the
 * normal one. Events tell the outer UI when to show its root and the tap prompt, and LateUpdate
 * keeps the card camera in step and sets the card's distance.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sentai.AssetBundles;

namespace Sentai
{
	public class GetNewCardLoopUi : CustomMonoBehaviour {

		[SerializeField]
		private GetCardNormalResultUi normalResultUi;

		[SerializeField]
		private GetCardFusionResultUi fusionResultUi;

		[SerializeField]
		private GetNewCardBackManager getNewCardBackManager;

		[SerializeField]
		private Transform gashaBackCardPosition;

		[SerializeField]
		private Animator cardAnimator;

		[SerializeField]
		private Camera cardEffectCamera;

		[SerializeField]
		private Camera cardCamera;

		[SerializeField]
		private Transform effectCameraTransform;
		[SerializeField]
		private Transform traceTransform;

		[SerializeField]
		private Transform newCardCalcPos;

		[SerializeField]
		private GetCardUi getCardUi;
		[SerializeField]
		private Transform newCardRoot;
		[SerializeField]
		private CardModel newCardModel;
		[SerializeField]
		private GameObject cardUraLightning;

		[SerializeField]
		private RuntimeAnimatorController homeController;

		[SerializeField]
		private GameObject[] lowspecNonActiveObject;

		public event Action<bool> GetNewCardUiRootEnableEvent;
		public event Action<bool> DisplayTapNaviEvent;
		public event Action GetCardFinishScreenOnClickEvent;

		private UnitModelAccessor modelAccessor;

		/// <summary>
		/// Reference distance, field of view and aspect ratio that LateUpdate uses to hold the
		/// card's on-screen width.
		/// </summary>
		[SerializeField]
		private float cameraAnimationBaseLength = 3.0f;

		[SerializeField]
		private float cameraAnimationBaseFov = 60f;

		[SerializeField]
		private float cameraAnimationAspectRatio = 1.775f;

		[SerializeField]
		private CardModel myCardModel;

		[SerializeField]
		private IEnumerator GashaCoroutin;

		private bool isFirstCard;
		private bool isNextCard;
		private bool isFusionCard;

		private bool isSkip;

		[SerializeField]
		private GameObject[] cardGetEffects;

		[SerializeField]
		private GameObject cardSameEffect;
		/// <summary>
		/// The single live get-card effect instance; it is destroyed before any replacement is
		/// created.
		/// </summary>
		private GameObject activeCardGetEffect;

		public void Init()
		{
			newCardModel.gameObject.SetActive (false);
			myCardModel.gameObject.SetActive (false);

			getNewCardBackManager.StartLoopAnimation (true);

			// Places the card camera one depth step below the UI render camera.
			cardCamera.depth = UIManager.DefaultRenderCamera.depth - 1.0f;
		}

		public void ShakeCamera(float power, float delay)
		{
			// Shakes the effect camera if it is assigned, otherwise the card camera. The first two
			// Shake arguments are 0.1×power and 0.005×power, so power 3 gives 0.3 and 0.015, and
			// power 0 gives zeros.
			var cam = cardEffectCamera != null ? cardEffectCamera : cardCamera;
			CameraShake camShake = cam.GetComponent<CameraShake>();
			if (camShake != null) {
				camShake.Shake(0.1f * power, 0.005f * power, delay);
			}
		}
			
		private void LateUpdate()
		{
			if (effectCameraTransform != null && cardEffectCamera!=null) {
				
				//カメラ同期
				cardCamera.fieldOfView = cardEffectCamera.fieldOfView;
				// The effect camera's world position and rotation are written into the card
				// camera's local ones.
				cardCamera.transform.localPosition = cardEffectCamera.transform.position;
				cardCamera.transform.localRotation = cardEffectCamera.transform.rotation;

				traceTransform.localPosition = effectCameraTransform.position;
				traceTransform.localRotation = effectCameraTransform.rotation;

			}

			// visibleHeight is tan(baseFov/2)×baseLength×baseAspect. verticalTangent is tan of
			// half the card camera's field of view times the screen aspect, and length divides
			// visibleHeight by that same tangent. Example with 60° for both angles and length 3: a
			// 1.778 screen gives about 2.99, while a 1.333 screen gives about 3.99, moving the
			// card back on narrower screens.
			float aspectRatio = (float)Screen.width / Screen.height;

			float visibleHeight = 
				Mathf.Tan(cameraAnimationBaseFov * Mathf.Deg2Rad / 2.0f) * cameraAnimationBaseLength * cameraAnimationAspectRatio;

			float verticalTangent = 
				Mathf.Tan(cardCamera.fieldOfView * Mathf.Deg2Rad / 2.0f) * aspectRatio;
			float verticalAngle = Mathf.Atan(verticalTangent);
			float verticalFov = 2.0f * verticalAngle * Mathf.Rad2Deg;
			float length = visibleHeight / Mathf.Tan(verticalFov * Mathf.Deg2Rad / 2.0f);

			cardAnimator.transform.localPosition = new Vector3(0.0f, 0.0f, length);
		}

		public void callThunder()
		{
			getNewCardBackManager.thunderSwitch();
		}

		public IEnumerator GetNewCardLoop( DrawnCardDto drawnCard , bool firstCard = true , bool nextCard = false)
		{
			if (getCardUi != null) {
				getCardUi.mCard = drawnCard.afterUserCardDto.mCard;
			}

			this.isNextCard = nextCard;
			this.isFirstCard = firstCard;
			this.isFusionCard = (drawnCard.beforeUserCardDto != null);
			if (isFusionCard) {
				Debug.Log("合成リザルト");
			}

			if (!isFusionCard) {
				Debug.Log("ニュウカードリザルト");
			}

			UserCardDto aCard = drawnCard.afterUserCardDto;
			UserCardDto bCard = drawnCard.beforeUserCardDto;
			
			// Below Rare counts as normal (no lightning, no opening voice); Legend gets a stronger
			// camera shake.
			bool isNormal = CardModelManager.GetRarity (aCard.mCard) < CardModel.Rarity.Rare;
			bool isLegend = CardModelManager.GetRarity (aCard.mCard) == CardModel.Rarity.Legend;
			
			// The model is off for one frame before the new card is set on it.
			newCardModel.gameObject.SetActive (false);
			yield return new WaitForEndOfFrame ();
			newCardModel.gameObject.SetActive (true);
			newCardModel.SetCard (aCard.mCard, true);
			cardUraLightning.SetActive (!isNormal);
			
			if (isFusionCard) {
				// For a fusion, myCardModel first shows the before card and is switched to the
				// after card once the card has opened.
				myCardModel.SetCard (bCard.mCard, false);
			}

			if(GetNewCardUiRootEnableEvent != null)
			{
				GetNewCardUiRootEnableEvent(true);
			}

			//フィルム開封
			if (isFirstCard) {
				yield return StartCoroutine (FirstCardEffect (aCard, isNormal));
			} else {
				if(getNewCardBackManager != null)
				{
					getNewCardBackManager.StartLoopAnimation (true);
				}
			}

			// Jumps GashaLottery to its end pose (normalizedTime 1) before waiting for the first
			// tap.
			cardAnimator.Play("GashaLottery", 0, 1.0f);

			isSkip = false;

			if(DisplayTapNaviEvent != null)
			{
				DisplayTapNaviEvent(true);
			}
			while (!isSkip) {
				yield return 0;
			}

			

			if(DisplayTapNaviEvent != null)
			{
				DisplayTapNaviEvent(false);
			}

			isSkip = false;

			// The effect prefab is indexed by the rarity enum cast to int, so cardGetEffects needs
			// an entry for every rarity value. Parenting first to the model with
			// worldPositionStays false puts the effect at the model's origin, and the second
			// SetParent keeps that placement under newCardRoot.
			if (activeCardGetEffect != null) {
				Destroy (activeCardGetEffect);
			}
			activeCardGetEffect = null;
			activeCardGetEffect = Instantiate (cardGetEffects [(int)CardModelManager.GetRarity (aCard.mCard)]);
			activeCardGetEffect.transform.SetParent (newCardModel.transform, false);
			activeCardGetEffect.transform.SetParent (newCardRoot, true);


			if (!isNormal) {
				SoundUtility.PlaySentaiOp(aCard.mCharacter.sid);
			}

			ShakeCamera(isLegend ? 3 : 1, 0.5f);
			// canSkip is false, so the opening always plays to the end. The following
			// ShakeCamera(0, 0) stops the shake.
			yield return StartCoroutine(WaitPlayAnim("GashaLotteryOpen", 0f, false));
			ShakeCamera(0, 0);

			// Taps made during the unskippable opening are discarded here.
			isSkip = false;

			//表示カードの変更　=>これがSameカードかどうかなのでUI表示の時
			if (isFusionCard) {
				myCardModel.SetCard (aCard.mCard ,false);
				fusionResultUi.InitFusionResult (drawnCard);
				// A tap skips each remaining step; the skip jumps straight to GashaResult below.
				if (!isSkip) {
					myCardModel.gameObject.SetActive (true);
					myCardModel.StartMovie (true);
					newCardModel.StartMovie (true);

					yield return StartCoroutine (WaitPlayAnim ("GashaSameBegin", 0.25f));
				}
				if (!isSkip) {
					
					FusionFlashPlay ();
					yield return StartCoroutine (WaitPlayAnim ("GashaSame"));
					if (activeCardGetEffect != null) {
						Destroy (activeCardGetEffect);
					}
					activeCardGetEffect = null;
					activeCardGetEffect = Instantiate (cardSameEffect);
					activeCardGetEffect.transform.SetParent (newCardModel.transform, false);
					activeCardGetEffect.transform.SetParent (newCardRoot, true);
				}
				
				// The panel's same-card animation plays whether or not the steps were skipped.
				fusionResultUi.ResultSameCardAnimPlay ();
			} else {
				
				normalResultUi.InitNormalResult (aCard);
				if (!isSkip) {
					
					yield return StartCoroutine (WaitPlayAnim ("GashaResult", 0.25f));
				}
				
			}


			if (isSkip) {
				cardAnimator.Play("GashaResult", 0, 0f);
			}

			if (modelAccessor != null) {
				modelAccessor.PlayAnimation (AnimatorUtility.GetHash( AnimatorHash.Nanori));
				modelAccessor.emission.AddFlashEffect (0.5f, Color.white, ColorBlender.BlendType.Add);
			}

			AnimatorStateInfo stateInfos = cardAnimator.GetCurrentAnimatorStateInfo(0);

			//ResultのUIを開く
			OpenResultWindow (isFusionCard);
			if (!isFusionCard) {
				newCardModel.StartMovie (true);
			}
			isSkip = false;

			// A second tap closes the result.
			while(!isSkip)
			{
				yield return 0;
			}


			// In the first tutorial state, the sequence waits for the tutorial step's callback and
			// then runs a nested reveal (firstCard false) of a card whose id comes from external
			// text, with a fallback.
			if (TutorialManager.flags.Contains (TutorialManager.TutorialType.TutorialGashaStart) && !TutorialManager.flags.Contains (TutorialManager.TutorialType.TutorialGashaPresent)) {
				
				bool isTutorial = true;
				TutorialManager.SetTutorial (TutorialManager.TutorialType.TutorialGashaPresent, () => {
					isTutorial = false;
				});
				while( isTutorial ){
					yield return 0;
				}

				DrawnCardDto dCardDto = new DrawnCardDto ();
				dCardDto.afterUserCardDto = DeckManager.GetUserCardDataFromId (TextManager.GetExternalConstText("TUTORIAL_PRESENT_CARD" , "40re103"));

				CloseResultWindow ();

				yield return StartCoroutine (GetNewCardLoop (dCardDto, false));

			} else if (TutorialManager.flags.Contains (TutorialManager.TutorialType.TutorialGashaPresent) && !TutorialManager.flags.Contains (TutorialManager.TutorialType.TutorialGashaEnd)) {
				
				// In the second tutorial state it only ends the tutorial, leaving the windows and
				// root as they are.
				TutorialManager.TutorialGashaEnd ();	

			} else {
				CloseResultWindow ();

				// When more cards follow, it stops here with the root still enabled and the effect
				// alive.
				if( isNextCard )
				{
					yield break;
				}

				// 不要になった参照を切る（モーションに含有されているVFXが消えないので、切ることで暗黙のムーバーが切られるのを期待する）
				modelAccessor = null;

				// Hides the root and waits a frame, then resets the card to GashaReady and removes
				// the effect.
				if(GetNewCardUiRootEnableEvent != null)
				{
					GetNewCardUiRootEnableEvent(false);
				}

				yield return new WaitForEndOfFrame();

				//使い終わったのでカードを戻す

				cardAnimator.Play("GashaReady", 0, 0);

				if (activeCardGetEffect != null) {
					Destroy (activeCardGetEffect);
				}
				activeCardGetEffect = null;
			}


		}

		private IEnumerator FirstCardEffect(UserCardDto card, bool isNormal)
		{
			// Fades out and waits, so the background lottery starts on a dark screen.
			// thunderSwitch toggles, so it arms thunder only if it was off.
			FadeManager.FadeOut (0.2f);
			ProgressManager.SetLoadMode(LoadMode.Short);

			cardAnimator.Play("GashaReady", 0, 0);

			while (FadeManager.Fading) {
				yield return 0;
			}

			//FlickSkip
			isSkip = false;

			//フィルム退場
			getNewCardBackManager.gameObject.SetActive (true);
			getNewCardBackManager.StartLotteryAnimation(isNormal);
			getNewCardBackManager.thunderSwitch ();

			//Lowspec非アクティブオブジェクト処理
			if (lowspecNonActiveObject != null) {
				// At High image quality or above, every object in lowspecNonActiveObject is
				// deactivated.
				if (OptionManager.ImageQualityOption >= OptionManager.ImageQuality.High) {

					foreach (var gameObj in lowspecNonActiveObject) {
						gameObj.SetActive (false);
					}

				}
			}

			MCharacter character = card.mCharacter;

			List<string> pathList = new List<string>();
			// The card's assets load before fading in. The animator is then rebound.
			CardModelManager.AddAssetPath (card.mCard, ref pathList);

			yield return StartCoroutine (ResourceManager.LoadAssets (pathList.ToArray()));

			cardAnimator.Rebind();

			FadeManager.FadeIn (0.5f);
			// Waits until the background lottery ends or the player taps.
			while (!getNewCardBackManager.IsEndAnimation() && !isSkip) {
				yield return 0;
			}

			if (!isSkip) {
				
				// gashaBackCardPosition's world position is used as newCardCalcPos's local
				// position. newCardRoot then takes newCardCalcPos's world position and is turned
				// 180° about Y.
				newCardCalcPos.localPosition = gashaBackCardPosition.position;
				newCardRoot.position = newCardCalcPos.position;
				newCardRoot.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

				// モデルがマテリアルを初期化するので、カードを再生成して戻す
				cardAnimator.Rebind();
				yield return 0;

				getNewCardBackManager.StartLoopAnimation (true);

				cardAnimator.Play("GashaLotteryBegin", 0, 0);
				yield return StartCoroutine (WaitPlayAnim ("GashaLottery", 0.4f));
			} else {
				// On a tap, the card animation is not played here; GetNewCardLoop then jumps
				// GashaLottery to its end.
				getNewCardBackManager.StartLoopAnimation (true);
			}

			yield break;
		}

		/// <summary>
		/// A blend of zero or less plays the state from its start, and a positive blend cross-fades
		/// over that many seconds. After one frame for the change to apply, the loop ends once the
		/// animator is out of transition, in the named state, with normalizedTime past 1. With
		/// canSkip true a tap ends it early; with canSkip false isSkip is ignored.
		/// </summary>
		private IEnumerator WaitPlayAnim( string name , float blend = 0f , bool canSkip = true)
		{
			if (blend <= 0) {
				cardAnimator.Play (name, 0, 0f);
			} else {
				cardAnimator.CrossFadeInFixedTime (name, blend ,0);
			}

			yield return 0;
			while (!isSkip || !canSkip) {
				
				AnimatorStateInfo info = cardAnimator.GetCurrentAnimatorStateInfo (0);

				if(!cardAnimator.IsInTransition(0) && info.IsName(name) )
				{
					if( 1.0f < info.normalizedTime )
					{
						break;
					}
				}
				
				yield return 0;
			}
		}

		/// <summary>
		/// Only sets the flag; each wait in the sequence clears it before it starts waiting.
		/// </summary>
		public void OnClickScreen()
		{
			isSkip = true;
		}

		/// <summary>
		/// true shows the fusion panel and the second card model; false shows the normal panel and
		/// plays the item sound. The new card model is shown either way.
		/// </summary>
		public void OpenResultWindow(bool active)
		{
			fusionResultUi.gameObject.SetActive (active);
			myCardModel.gameObject.SetActive (active);
			normalResultUi.gameObject.SetActive (!active);
			if (!active) {
				AtomSoundManager.PlaySe (SeCue.Get_Item);
			}
			newCardModel.gameObject.SetActive (true);
		}

		public void CloseResultWindow()
		{
			normalResultUi.gameObject.SetActive (false);
			fusionResultUi.gameObject.SetActive (false);
		}

		public void FusionFlashPlay()
		{
			fusionResultUi.FusionFlashAnimPlay ();
		}

		public void EffectOjectOff()
		{
			
		}

	}
}

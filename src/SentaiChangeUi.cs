using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using uTools;
using System;
using System.Collections;
using System.Collections.Generic;


#if UNITY_EDITOR
using UnityEditor;
#endif
namespace Sentai
{
	public class SentaiChangeUi : MonoBehaviour , IPointerDownHandler, IBeginDragHandler, IDragHandler, IPointerClickHandler, IInitializePotentialDragHandler, IEndDragHandler {

		private float time;
		private readonly float ChangeEnableRange = 100.0f;
		private readonly float MoveRange = -460.0f;
		private readonly float ChangeTimeMax = 12.0f;

		private float intervalTime;
		public int GaugeCount{get{return (int)intervalTime - (int)time;}}

		private bool isDrag, isCount, isChange, isMove, isMoveArrow,isFlash;
		[SerializeField]
		private Image trigger;
		[SerializeField]
		private GameObject sparkEffect;
		[SerializeField]
		private FilledGauge changeBar;
		[SerializeField]
		private FilledGauge changeGauge;
		[SerializeField]
		private Image fullGauge;
		[SerializeField]
		private EmblemImage emblem;
		[SerializeField]
		private Image batonTouch;
		[SerializeField]
		private ParticleSystem sentaiChangeParticle;

		[SerializeField]
		private Animator sentaiChangeAnimator;

		[SerializeField]
		private Image arrow;
		[SerializeField]
		private Image handIcon;
		[SerializeField]
		private Text popText;
		[SerializeField]
		private Text errorText;
		[SerializeField]
		private Image gadgetFlash;
		public Image GadgetFlash {get{return gadgetFlash;}}
		[SerializeField]
		private uTweenAlpha flashTweenAlpha;
		private RectTransform rectTransform;
		private Vector2 triggerInitPos,popTextPos,arrowPos,handIconPos;
		private IEnumerator handAnimationCoroutine;//アニメーションが有効か見る

		//次元連結装置を使った時の一時的な音すりゃいどを行うための変数
		Queue<CriAtomExPlayback> PlaySlideSeQue = new Queue<CriAtomExPlayback>();


		void Awake () {
			rectTransform = this.GetComponent<RectTransform>();
			triggerInitPos = rectTransform.anchoredPosition;
			popTextPos = popText.rectTransform.anchoredPosition;
			arrowPos = arrow.rectTransform.anchoredPosition;
			handIconPos = handIcon.rectTransform.anchoredPosition;
			var effect = sparkEffect.GetComponentsInChildren<ParticleSystem> ();

			var list = effect.Length;
			for (int i = 0; i < list; i++)
			{
				var em = effect[i].emission;
				em.enabled = false;
			}
		}
		
		public void Init () {
            rectTransform.anchoredPosition = triggerInitPos;
            UpdateImmediateChangeBar (0.0f, 0.0f);
		SetActiveFullGauge (false);
			UpdateImmediateChangeGauge (0.0f);
			setActiveArrow(false);
		int masterSentaiId = BattleManager.FieldMasterSentai.sid;
		SetEmblem (masterSentaiId);
		BattleManager.UIControl.UpdateEnableComboButton();

		}

		private void UpdateChangeGauge (float count, float maxCount) {
			if (!trigger.IsActive() ||  !isCount) return;
			float value = maxCount - count;
			changeGauge.UpdateImmediateGauge(value / maxCount);

		}
		private void UpdateImmediateChangeGauge (float value) {
			changeGauge.UpdateImmediateGauge(value);
		}
		private void UpdateImmediateChangeBar (float count, float maxCount) {

			float value = maxCount - count;
			changeBar.UpdateImmediateGauge(value / maxCount);

		}
		public void SetActiveFullGauge (bool active,bool isTutorialFlag = false) {
			if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 && !isTutorialFlag) active = false;
			fullGauge.gameObject.SetActive(active);					// exec true after just SentaiChange
			changeGauge.gameObject.SetActive(!active);
			ChangeAnimation (active);
			var alpha = fullGauge.GetComponent<uTweenAlpha>();
			if (BattleManager.UIControl.pinchModeUi.IsPinchMode) {
				isMoveArrow = false;
				BattleManager.UIControl.pinchModeUi.SetActiveArrow(true,isTutorialFlag);
			} else {
				BattleManager.UIControl.pinchModeUi.SetActiveArrow(false,isTutorialFlag);
			}
			if (active) {
				alpha.enabled = true;
				alpha.RePlay(uTools.PlayDirection.Forward);
				AtomSoundManager.PlayLoopSe(SeCue.battle_changewait);
			} else {
				AtomSoundManager.StopLoopSe(SeCue.battle_changewait);
			}
		}
		private void setActiveArrow(bool active) {
		    if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) {
				active = false;
			}
			var cost = BattleCardManager.Cost;
			var hands = BattleCardManager.GetHands();
			var unuseCount = 0;
			for (var i = 0; i < hands.Count; i++) {
				if (cost < hands[i].GetUseActionCost(BattleCard.ActionType.ATTACK).cost) unuseCount++;
			}

			if (hands.Count == unuseCount) {  
				if (isMoveArrow) {isMoveArrow = false;}
				ArrowAnimation(active);
			}

		}
		private void TriggerRotation (bool enable) {
			var rotation = trigger.GetComponent<uTweenRotation>();
			if (enable) {
				rotation.enabled = true;
				rotation.RePlay(uTools.PlayDirection.Forward);
			} else {
				rotation.Stop();
				trigger.rectTransform.localEulerAngles = Vector3.zero;
			}
		}
		public void ChangeAnimation (bool enable) {
			arrow.rectTransform.localPosition = arrowPos;
			handIcon.rectTransform.localPosition = handIconPos;
			popText.gameObject.SetActive(enable);
			if (enable) {
				if (this.handAnimationCoroutine == null) {
					this.handAnimationCoroutine = HandAnimation();
					StartCoroutine(this.handAnimationCoroutine);
				}
			} else {
				if (this.handAnimationCoroutine != null) {
					StopCoroutine(this.handAnimationCoroutine);
					this.handAnimationCoroutine = null;
				}
				arrow.gameObject.SetActive(false);
				handIcon.gameObject.SetActive(false);
			}
			if (enable) {
				var tween = popText.GetComponent<uTweenAnchoredPosition>();
				tween.from = popTextPos;
				var vec = tween.from;
				vec.y += 10.0f;
				tween.to = vec;
				tween.enabled = true;
				tween.RePlay(uTools.PlayDirection.Forward);
			}
		}
		IEnumerator HandAnimation() {
			var arrowTween = arrow.gameObject.GetComponent<uTweenAnchoredPosition>();
			var handTween = handIcon.gameObject.GetComponent<uTweenAnchoredPosition>();
			var time  = arrowTween.duration;
			while (true) {
				arrow.gameObject.SetActive(true);
				handIcon.gameObject.SetActive(true);
				arrowTween.gameObject.GetComponent<uTweenAnchoredPosition>().RePlay(uTools.PlayDirection.Forward);
				handIcon.gameObject.GetComponent<uTweenAnchoredPosition>().RePlay(uTools.PlayDirection.Forward);
				yield return new WaitForSeconds(time);
				arrow.gameObject.SetActive(false);
				handIcon.gameObject.SetActive(false);
				yield return new WaitForSeconds(time);
			}
		}
		public void ArrowAnimation(bool active) {
			var arrowTween = arrow.GetComponent<uTweenAnchoredPosition>();
			var handTween = handIcon.GetComponent<uTweenAnchoredPosition>();
			arrowTween.from = arrowPos;
			var from = arrowTween.from;
			from.x -= 700;
			arrowTween.to = from;	
			arrow.gameObject.SetActive(active);
			handTween.from = arrowPos;
			var handFrom = handTween.from;
			handFrom.x -= 780;
			handTween.to = handFrom;
			handIcon.gameObject.SetActive(active);
			if (active) {
				arrowTween.enabled = true;
				arrowTween.Play(uTools.PlayDirection.Forward);
				handTween.enabled = true;
				handTween.Play(uTools.PlayDirection.Forward);
			} else {
				arrowTween.Stop();
				handTween.Stop();
				arrowTween.SetCurrentValueToStart();
				handTween.SetCurrentValueToStart();
			}

		}


		
		public void SetActiveBatonTouch (bool active) {
			batonTouch.gameObject.SetActive(active);
			gadgetFlash.gameObject.SetActive(active);
			if (active) {	//exec false after just the initshow
				var alpha = batonTouch.GetComponent<uTweenAlpha>();
				var gadgetAlpha = gadgetFlash.GetComponent<uTweenAlpha>();
				alpha.enabled = true;
				alpha.RePlay(uTools.PlayDirection.Forward);
				gadgetAlpha.animationCurve = alpha.animationCurve;
				gadgetAlpha.loopStyle = alpha.loopStyle;
				gadgetAlpha.duration = alpha.duration;
				gadgetAlpha.enabled = true;
				gadgetAlpha.RePlay(uTools.PlayDirection.Forward);
			}
		}
		public void ChangeTitleAnimation () {
			
			SetActiveBatonTouch(false);
			sentaiChangeAnimator.gameObject.SetActive(true);
			sentaiChangeAnimator.Play("SentaiChange_Ef");
			StartCoroutine(SentaiChangeAnimator());

		}
		IEnumerator SentaiChangeAnimator () {
			while (sentaiChangeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
				yield return new WaitForSeconds(0.5f);
			}
			sentaiChangeAnimator.Stop();
			sentaiChangeAnimator.gameObject.SetActive(false);
		}
		private void GadgetFlashAnimation () {				//白フラッシュ
			AtomSoundManager.PlaySe(SeCue.battle_sentaichange);				
			gadgetFlash.gameObject.SetActive(true);
			var gadgetAlpha = gadgetFlash.GetComponent<uTweenAlpha>();
			gadgetAlpha.animationCurve = flashTweenAlpha.animationCurve;
			gadgetAlpha.loopStyle = flashTweenAlpha.loopStyle;
			gadgetAlpha.duration = flashTweenAlpha.duration;

			gadgetAlpha.enabled = true;
			gadgetAlpha.RePlay(uTools.PlayDirection.Forward);

		}
		private void SetEmblem (int sentaiId) {
			if (emblem == null) return;
			emblem.SetEmblem(Character.Color.RED, sentaiId);
		}
		private void SetAnimation (bool enable) {//アニメーションの停止してる時の動き
			var fullGaugeTween = fullGauge.GetComponent<uTweenAlpha>();
			var popTween = popText.GetComponent<uTweenAnchoredPosition>();
			var gadgetTween = gadgetFlash.GetComponent<uTweenAlpha>();
			var batonTween = batonTouch.GetComponent<uTweenAlpha>();
			var arrowTween = arrow.GetComponent<uTweenAnchoredPosition>();
			var handTween = handIcon.GetComponent<uTweenAnchoredPosition>();
			if (enable) {
				fullGaugeTween.Resume();
				popTween.Resume();
				gadgetTween.Resume();
				batonTween.Resume();
				arrowTween.Resume();
				handTween.Resume();
			} else {
				fullGaugeTween.Pause();
				popTween.Pause();
				gadgetTween.Pause();
				batonTween.Pause();
				arrowTween.Pause();
				handTween.Pause();
			}
		}

		public void StartCount (float time = -1) {	//エネルギーチャージ開始
			if (time < 0) time = ChangeTimeMax;
			this.time = time;
			intervalTime = time;
			isCount = true;
		Update();
		}

		//ゲージを変化(マイナスも可)
		public void SetCount (float time) { 
			float count = this.time + time;
			if (count < 0) count = 0;
			if (count > intervalTime) {
				StartCount(count);
				return;
			}

			this.time = count;
			Update();
			UpdateChangeGauge(this.time, intervalTime);
		}
		//フレーム毎に呼ばれてる
		private void Update () {
			if (BattleTimeControl.pauseTimeScale == 0f || HandsUi.HandleDetailCard) {
				SetAnimation(false); //アニメーション停止
			} else {
				SetAnimation(true); //アニメーション再生
			}
			
			if (BattleTimeControl.GameTotalTimeScale == 0f || SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE) return;

			if (!HandsUi.IsDealingCardKey("drag") && isCount) {
				UpdateChangeGauge(time, intervalTime); //ゲージのアップデート
			}
			if (time <= 0 && isCount) {
				//ゲージフル
				isCount = false;
				isMoveArrow = true;
				BattleManager.UIControl.SetEnableSentaiChangeButton(true);
				SetActiveFullGauge(true); //戦隊チェンジゲージ満タン
				setActiveArrow(true);
				AutoSentaiChange();
				AtomSoundManager.PlaySe(SeCue.battle_changemax);
			}
			//矢印アクションのアップデート
			if (isMoveArrow) {
				if (BattleManager.UIControl.pinchModeUi.IsPinchMode) {
						isMoveArrow = false;
						BattleManager.UIControl.pinchModeUi.SetActiveArrow(true);
				} else {
					setActiveArrow(true);
				}
			}
			//戦隊チェンジゲージの移動
			if (isMove) {
				var tPos = rectTransform.anchoredPosition;
				tPos.x += 50;
				tPos.x = Mathf.Max(Mathf.Min(tPos.x, triggerInitPos.x), MoveRange);
				rectTransform.anchoredPosition = tPos;
				float max = triggerInitPos.x + MoveRange * -1;
				float count = tPos.x + MoveRange * -1;
				UpdateImmediateChangeBar(count, max);
				if (rectTransform.anchoredPosition.x >= triggerInitPos.x) {
					// 戦隊チェンジのアイコンがちょっと途中で跳ね上がるから加えた。
					rectTransform.anchoredPosition = triggerInitPos;
					isMove = false;
				}
			}

			//手札表示中はパーティクル
			if (HandsUi.Visible) {
				if (!sparkEffect.gameObject.activeSelf) {
					sparkEffect.gameObject.SetActive(true);
				}
			} else {
				if (sparkEffect.gameObject.activeSelf) {
					sparkEffect.gameObject.SetActive(false);
				}
			}
		}
		public bool IsEndCount () {
			return time <= 0;
		}

		public void SetEnableSentaiChange (bool enable) { 
			isChange = enable;
		}

		public void AutoSentaiChange () {
			if (!DeckAutoManager.IsAutoMode || DeckAutoManager.ExistAuto(Auto.Flag.SENTAI_CHANGE_MODE)) return;
			DeckAutoManager.AddCoroutine(Auto.Flag.SENTAI_CHANGE_MODE, AutoSentaiChangeCoroutine());
		}
		private IEnumerator AutoSentaiChangeCoroutine () {
			//手札ドロー（カードを引いている間や）が終わってない場合はドローが終わるのを待つ
			while (0 < CanTriggerTouch() || HandsUi.IsDrawingCard) yield return 0;
			var isFinish = false;
			while (!isFinish) {
				if (DeckAutoManager.IsAutoMode) {
					// ドラッグ開始処理呼び出し
					OnInitializePotentialDrag(null);

					// アイコンが目標地点へ移動するのを検知する
					var isIconMove = true;
					while (isIconMove && HandsUi.Visible) {
						var iconPosition = rectTransform.anchoredPosition;
						iconPosition.x -= 20;
						iconPosition.x = Mathf.Max(Mathf.Min(iconPosition.x, triggerInitPos.x), MoveRange);
						rectTransform.anchoredPosition = iconPosition;
						float max = triggerInitPos.x + MoveRange * -1f;
						float count = iconPosition.x + MoveRange * -1f;
						UpdateImmediateChangeBar(count, max);
						var soul = (int)((max - count) / (max / BattleCardManager.CostMax)) + BattleCardManager.Cost;
						GadgetUi.UpdateSoul(soul, true);
						// 戦隊チェンジが起動する場所まで辿り着いた
						if (rectTransform.anchoredPosition.x <= MoveRange + ChangeEnableRange) {
							// 終点まで移動させる
							iconPosition.x = MoveRange;
							rectTransform.anchoredPosition = iconPosition;
							max = triggerInitPos.x + MoveRange * -1f;
							count = iconPosition.x + MoveRange * -1f;
							UpdateImmediateChangeBar(count, max);
							soul = (int)((max - count) / (max / BattleCardManager.CostMax)) + BattleCardManager.Cost;
							GadgetUi.UpdateSoul(soul, true);
							GadgetFlashAnimation();
							yield return new WaitForSeconds(0.5f);
							// 戦隊チェンジ起動可能
							isIconMove = false;
						}
						yield return 0;
					}
					if (!isIconMove) {
						GadgetUi.UpdateSoul(BattleCardManager.Cost, true);
						TriggerRotation(false);

						//光の旋回をやめる
						var particleList = this.sparkEffect.GetComponentsInChildren<ParticleSystem>();
						var max = particleList.Length;
						for (var i = 0; i < max; i++) {
							var em = particleList[i].emission;
							em.enabled = false;
						}

						HandsUi.SetDealingCard(false, "drag");
						HandsUi.EnableDealCard(true, "sentaiChange");
						SentaiChangeMode();
						DeckAutoManager.ResetAuto(Auto.Flag.SENTAI_CHANGE_MODE);
						isFinish = true;
					} else {
						isMove = true;

						SetActiveFullGauge(true);
						setActiveArrow(true);
						BattleManager.UIControl.UpdateEnableComboButton();
						TriggerRotation(false);
						//光の旋回をやめる
						var particleList = sparkEffect.GetComponentsInChildren<ParticleSystem> ();
						var max = particleList.Length;
						for (var i = 0; i < max; i++)
						{
							var em = particleList[i].emission;
							em.enabled = false;
						}
					}
				} else {
					yield break;
				}
				yield return new WaitForEndOfFrame();
			}
		}


		public void OnBeginDrag(PointerEventData eventData) {
			if (0 < CanTriggerTouch()) {
				AtomSoundManager.PlaySe(SeCue.button_fail);
				return;
			}
			isDrag = true;
		
		}

		public void OnDrag(PointerEventData eventData){
			//dragが始まっちゃいないなら
			if(!isDrag) return;     
			
			var pos = GetLocalPosition(eventData.position);
			pos.x += rectTransform.anchoredPosition.x;
			pos.x = Mathf.Max(Mathf.Min(pos.x, triggerInitPos.x), MoveRange);
			if (pos.x > MoveRange) {
				var range = MoveRange - triggerInitPos.x;
				var max = range + ChangeEnableRange;
				var tempRange = (pos.x - triggerInitPos.x) / range;
				pos.x = EaseManager.EasingFromType(0, max, tempRange, EaseType.easeOutSine) + triggerInitPos.x;
				isFlash = false;

				//すれらいど音
				if (PlaySlideSeQue.Count < 3) {
					PlaySlideSeQue.Enqueue(AtomSoundManager.PlaySe(SeCue.battle_changeslide));
				} else {
					PlaySlideSeQue.Dequeue().Stop();
					PlaySlideSeQue.Enqueue(AtomSoundManager.PlaySe(SeCue.battle_changeslide));
				}
			}
			pos.y = rectTransform.anchoredPosition.y;
			rectTransform.anchoredPosition = pos;
			float max1 = triggerInitPos.x + MoveRange * -1;
			float count1 = pos.x + MoveRange * -1;
			UpdateImmediateChangeBar(count1, max1);
			var maxCost = BattleCardManager.CostMax;
			if (!BattleCardManager.IsSentaiChangeCard()) {
					maxCost = BattleCardManager.CostMax / 2;
			}
			var soul = (int) ((max1 - count1) / ( max1 / maxCost)) + BattleCardManager.Cost;
			GadgetUi.UpdateSoul(soul, true);		//ゲージ変化
			if (rectTransform.anchoredPosition.x <= MoveRange + ChangeEnableRange && !isFlash) {	//ゲージが満タンになった時の処理
				GadgetFlashAnimation();//真っ白のあれ
				isFlash = true;
			}

		}

		public void OnEndDrag(PointerEventData eventData){

			HandsUi.SetDealingCard(false, "drag");
			HandsUi.EnableDealCard(true, "sentaiChange");
			if (!isDrag || !trigger.IsActive() || HandsUi.IsDrawingCard) return; //このドラッグが始まっていなかったら

			GadgetUi.UpdateSoul(BattleCardManager.Cost, true);
			
			if (rectTransform.anchoredPosition.x <= MoveRange + ChangeEnableRange) {
				
					SentaiChangeMode();
				
			} else {
				isMove = true;
				SetActiveFullGauge(true); //戦隊チェンジゲージ満タン
				setActiveArrow(true);
				BattleManager.UIControl.UpdateEnableComboButton();
			}
			TriggerRotation(false);

			//光の旋回をやめる
			var particleList = sparkEffect.GetComponentsInChildren<ParticleSystem> ();

			var max = particleList.Length;
			for (var i = 0; i < max; i++)
			{
				var em = particleList[i].emission;
				em.enabled = false;
			}

			isDrag = false;

		}
		public void SentaiChangeMode () {
			
			batonTouch.GetComponentInChildren<Text>(true).text = "次のメイン戦隊へバトンタッチだ！";
			SetActiveBatonTouch(true);
			BattleManager.UIControl.OnSentaiChangeButton();
			if (DeckAutoManager.IsAutoMode && !DeckAutoManager.ExistAuto(Auto.Flag.SENTAI_CHANGE)) {DeckAutoManager.AddCoroutine(Auto.Flag.SENTAI_CHANGE, AutoUpCommand());}

			//チュートリアルの場合戦隊解説
			if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) {
				if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Start) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2SentaiChange)) {
					BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2SentaiChange, null, false);
				}
			} else if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2) {
				if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo8) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2SentaiChange)) {
					BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2SentaiChange, null, false);
				}
			}
			isMoveArrow = false;
		}

		public IEnumerator AutoUpCommand (bool wait = true) {
			//自動戦隊チェンジで数分、チェンジしない事象に対応
			if (wait) yield return new WaitForSeconds(2f);
			if (DeckAutoManager.IsAutoMode) {StartCoroutine(HandsUi.AutoUpCommand(true));}
			DeckAutoManager.ResetAuto(Auto.Flag.SENTAI_CHANGE);
		}


		public void OnInitializePotentialDrag(PointerEventData eventData) {
			var flag = CanTriggerTouch();
			if (0 < flag) {
				if (flag == 2) {
					errorText.text = "チェンジゲージが\nたりません";
					errorText.gameObject.SetActive(true);
					errorText.color = new Color(1, 0, 0, 1);
					var tween = errorText.GetComponent<uTweenAlpha>();
					tween.enabled = true;
					tween.ResetTimeBeforePlay();
				} else {
					errorText.text = string.Empty;
				}
				return;
			}

			isMove = false;

			SetActiveFullGauge(false); //戦隊チェンジゲージ満タン非表示
			setActiveArrow(false);
			TriggerRotation(true); //トリガー回転

			//光の旋回開始
			var particleList = sparkEffect.GetComponentsInChildren<ParticleSystem> ();

			var max = particleList.Length;
			for (var i = 0; i < max; i++)
			{
				var em = particleList[i].emission;
				em.enabled = true;
			}

			HandsUi.SetDealingCard(true, "drag");
			HandsUi.EnableDealCard(false, "sentaiChange");
			BattleManager.UIControl.UpdateEnableComboButton();

		}

		public void OnPointerClick(PointerEventData eventData) {
			if (CanTriggerTouch() == 0) {
				HandsUi.SetDealingCard(false, "drag");
				HandsUi.EnableDealCard(true, "sentaiChange");
				//光の旋回をやめる
				var particleList = sparkEffect.GetComponentsInChildren<ParticleSystem> ();

				var max1 = particleList.Length;
				for (var i = 0; i < max1; i++)
				{
					var em = particleList[i].emission;
					em.enabled = false;
				}

				isMove = true;
				SetActiveFullGauge(true); //戦隊チェンジゲージ満タン
				setActiveArrow(true);
				TriggerRotation(false);
				//光の旋回をやめる
				particleList = sparkEffect.GetComponentsInChildren<ParticleSystem> ();

				var max = particleList.Length;
				for (var i = 0; i < max; i++)
				{
					var em = particleList[i].emission;
					em.enabled = false;
				}
				BattleManager.UIControl.UpdateEnableComboButton();
			}
		}
		
		public void OnPointerDown(PointerEventData eventData) {
			isDrag = false;
		}

		////////////////////////////////////////////////////////////////////////////////////////
		// 内部処理
		////////////////////////////////////////////////////////////////////////////////////////
		private Vector2 GetLocalPosition (Vector2 screenPosition) {
			var pos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPosition, UIManager.DefaultRenderCamera, out pos);
			return pos;
			
		}
		public int CanTriggerTouch () {
			if (!trigger.IsActive()) return 1; //状態の取得
			if (isCount) return 2; //ゲージがフルじゃない
			if (!isChange) return 3;
			if (BattleManager.UIControl.skillTextUi.gameObject.activeInHierarchy) return 4;
			if (!HandsUi.Visible && !HandsUi.EnableDeal) return 5; //手札更新領域なら
			if (!HandsUi.IsEnableDealWithouCardKey("sentaiChange")) return 6;
			if (BattleComboManager.isVictoryMode) return 7;

			if(DeckAutoManager.IsAutoMode){
				if(!HandsUi.EnableDeal) return 8;
				if(HandsUi.HandleDetailCard) return 9;
				if(BattleComboManager.GetSentaiComboState() == BattleComboManager.State.ENABLE) return 10;
			}

			if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) {
				if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Start) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2SentaiChange)) {
					return 0;
				}
				if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo8) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2SentaiChange)) {
					return 0;
				}
				return 11;
			}

			return 0;
		}

		public void ErrorTextFinished () {
			var tween = errorText.GetComponent<uTweenAlpha>();
			tween.Stop();
			tween.enabled = false;
			errorText.gameObject.SetActive(false);
		}

		public void setBatonTouchText(string text){
			batonTouch.GetComponentInChildren<Text>(true).text = text;
			batonTouch.gameObject.SetActive(true);
		}
		public void hideBatonTouchText(){
			batonTouch.gameObject.SetActive(false);
		}
	}
}

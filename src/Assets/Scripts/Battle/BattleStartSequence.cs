/*
 * Runs the opening presentation of each battle as a coroutine that SequenceManager starts. It
 * saves the battle id, waits for running battle events, then sets up the background, camera and
 * unit display. Player units jump in, a banner appears, and a boss entrance animation plays if any
 * enemy is a boss. Tutorials and the banner close come next, then the UI is restored and
 * NextSequence moves the flow into BATTLE. All shared state lives in static managers such as
 * BattleManager, BattleStageManager and HandsUi, so the order of these calls is what sets the
 * visible state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/**
 * 戦闘開始シーケンス
 **/
namespace Sentai {
    public class BattleStartSequence : IEventSystemHandler, SequenceEvent {

        private BattleStartSequence () { }

		public static BattleStartSequence Instance {
			get { return Singleton<BattleStartSequence>.Instance; }
		}


        /** シーケンス開始 **/
        public IEnumerator OnSequenceStart() {
            Debug.Log("BATTLE_START_SEQUENCE");

            //このステージで倒した敵ID保存
            List<int> battleIds = BattleRecordManager.Load<List<int>>("BATTLE_IDS", new List<int>());
            // Read-modify-write on the persisted list under "BATTLE_IDS": the current battle id is
            // appended to whatever earlier battles of this stage stored, and an empty list is the
            // default on the first save.
            battleIds.Add(BattleStageManager.GetBattleId());
            BattleRecordManager.Save("BATTLE_IDS", battleIds);

            //イベントを全て待機
            while (BattleManager.IsActiveBattleEvent(false)) {
                //戦闘開始前に有効なイベントは常時有効のイベントくらいです
                //全てのイベントが終わる終わったフレームに再起しなくていいのでブレークしておく
                if (BattleManager.GetCurrentBattleEvent().IsLoopEnd()) {
                    break;
                }
                yield return 0;
            }

            // Runs only after the event wait above, so any event still active cannot see a
            // half-initialised background or battle state.
            BattleManager.SetBaseBackground(BattleStageManager.GetBackground());
            BattleManager.BattleStartInit();

            var playerUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
            var enemyUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy);

            BattleUnit boss = null;
            string bossName = string.Empty;
            // Every enemy is hidden until the banner or the boss animation reveals it; if several
            // enemies are bosses, the last one in the list becomes boss and supplies bossName.
            foreach (var unit in BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy)) {
                unit.modelAccessor.SetDisplay(false);
                if (unit.IsBoss()) {
                    boss = unit;
                    bossName = unit.battleCard.card.mCard.name;
                }
            }

            // The camera is sized for the larger side, e.g. 3 players against 5 enemies gives
            // memberNum 5.
            int memberNum = Mathf.Max(playerUnits.Count, enemyUnits.Count);
            BattleStageManager.SetDefaultCamera(BattleStageManager.IsDeckBattle(), boss != null, boss != null && boss.isRobot, memberNum);
            BattleManager.UIControl.SetDisplayGaugeUi(false);
            // Delays are divided by the world time scale so they track battle speed: at scale 2
            // this waits 0.25 s, at scale 1 it waits 0.5 s.
            yield return new WaitForSeconds(0.5f / BattleTimeControl.WorldTotalTimeScale);
            FadeManager.FadeIn(0.5f);

            HandsUi.EnableDealCard(false, "battleStart");

            {
                int max = playerUnits.Count;
                for (int i = 0; i < max; ++i) {
                    // Each player starts 10 units back on z and jumps to basePosition; entrances
                    // are staggered 0.2 s apart, so three units take about 0.6 s at scale 1.
                    playerUnits[i].transform.position = playerUnits[i].basePosition + new Vector3(0, 0, -10);
                    playerUnits[i].modelAccessor.SetDisplay(true);
                    playerUnits[i].JumpMovePosition(playerUnits[i].basePosition, true, false);

                    yield return new WaitForSeconds(0.2f / BattleTimeControl.WorldTotalTimeScale);
                }
            }

            string mainText = boss != null ? "強敵出現！" : "バトル";
            // Without a boss the sub text shows battle progress, e.g. currentBattleIndex 1 of 3
            // battles gives "バトル 2/3" with the 2 wrapped in a rich-text color tag.
            string subText = boss != null ? "VS " + bossName : "バトル <color=#ff0000ff>" + (BattleStageManager.currentBattleIndex + 1) + "</color>/" + BattleStageManager.GetBattleNum();
            BattleManager.UIControl.SetDisplayGaugeUi(false);
            BattleManager.UIControl.SetDisplayMainUi(false);
            BattleManager.UIControl.eventMessageUi.Init(mainText, subText, boss != null, null);

            //Cardデッキ演出
            HandsUi.ResetUi();

            // Holds the enemy reveal until every player jump has finished moving.
            while (playerUnits.Exists(x => x.isMove)) {
                yield return 0;
            }

            // Boss entrance: all units are hidden and a scene animation plays on the battle camera
            // at the world time scale. A robot boss uses its model name plus "_3000", any other
            // boss uses a fixed animation name. The coroutine polls until isPlaying turns false.
            if (boss != null) {
                yield return new WaitForSeconds(0.5f / BattleTimeControl.WorldTotalTimeScale);

                BattleManager.UIControl.SetDisplayGaugeUi(false);
                BattleManager.SetAllUnitsDisplay(false, null);

                var masterRanger = boss.card.mCharacter;
                if (boss.isRobot) {
                    BattleManager.SceneAnimation.Init(masterRanger.model + "_3000",
                                                      BattleManager.CameraControl.GetCamera());
                    BattleManager.SceneAnimation.timeControl.timeScale = BattleTimeControl.WorldTotalTimeScale;
                    if (masterRanger != null)
                        BattleManager.SceneAnimation.AddMainUnit(masterRanger.model, true);
                    BattleManager.SceneAnimation.Play(true);
                } else {
                    BattleManager.SceneAnimation.Init("ch22_bk_5018",
                                                      BattleManager.CameraControl.GetCamera());
                    BattleManager.SceneAnimation.timeControl.timeScale = BattleTimeControl.WorldTotalTimeScale;
                    if (masterRanger != null)
                        BattleManager.SceneAnimation.AddMainUnit(masterRanger.model, true);
                    BattleManager.SceneAnimation.Play(true);
                }
                while (BattleManager.SceneAnimation.isPlaying) {
                    yield return 0;
                }
            } else {
                // With no boss, the enemies hidden earlier are shown at once with no animation.
                foreach (var unit in BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy)) {
                    unit.modelAccessor.SetDisplay(true);
                }
            }

            //カメラ設定
            bool isClose = false;
            // Only the first battle of a deck battle gets the stage-start camera animation; every
            // other case just waits 0.5 s scaled.
            if (BattleStageManager.currentBattleIndex == 0 && BattleStageManager.IsDeckBattle()) {
                BattleManager.CameraControl.
                    SetEventCamera(BattleEventCamera.
                                   CameraAnimation(BattleEventCamera.CA_STAGE_START,
                                                   null,
                                                   null,
                                                   1f));
            } else {
                yield return new WaitForSeconds(0.5f / BattleTimeControl.WorldTotalTimeScale);
            }

            //チュートリアル「戦闘開始」
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) {
                BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageStart_1, null, false);
            }
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 && BattleStageManager.currentBattleIndex == 1) {
                BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Start, null, false);
            }
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2) {
                BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageStart_2, null, false);
            }
            if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3) {
                BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageStart_3, null, false);
            }

            //ボス演出の後片付け
            if (boss != null) {
                // Undoes the boss entrance: it clears the scene animation, resets the background
                // and camera, and shows all units again, passing an empty list.
                BattleManager.UIControl.SetDisplayGaugeUi(true);
                BattleManager.SceneAnimation.Clear();
                BattleManager.SetBackgroundType(BattleManager.BackgroundType.Reset);
                BattleManager.CameraControl.ResetDefaultCamera();
                BattleManager.SetAllUnitsDisplay(true, new List<BattleUnit>());
            }

            isClose = false;
            // Close reports completion only through its callback, so the flag is polled every
            // frame until the banner has closed.
            BattleManager.UIControl.eventMessageUi.Close(() => {
                                                       isClose = true;
                                                   });
            while (!isClose) yield return 0;

            // Re-enables dealing under the same "battleStart" key that disabled it at the start,
            // and also under "battleEnd".
            HandsUi.EnableDealCard(true, "battleStart");
            HandsUi.EnableDealCard(true, "battleEnd");
           
            BattleManager.UIControl.SetDisplayGaugeUi(true);
            BattleManager.UIControl.SetDisplayMainUi(true);
            BattleManager.UIControl.SetEnableMenuButton(true);
            // The legend memory event is queued only on the first battle of the stage.
            if (BattleStageManager.currentBattleIndex == 0) {
                BattleManager.AddBattleEvent(new BattleLegendMemoryEvent(true), false);
            }

            // Switches the manager from BATTLE_START to BATTLE. Unity runs the new sequence's
            // coroutine up to its first yield before this call returns, and then this coroutine
            // carries on.
            SequenceManager.NextSequence();

            HandsUi.UpdateCardNavigation();
            HandsUi.EnableDealCard(true, "action");

            //戦隊コンボチェック
            //スタックされている戦隊コンボイベントを確認する
            if (SequenceManager.GetCurrentSequenceType() == SequenceManager.SequenceType.BATTLE) {
                BattleManager.UIControl.SetEnableSentaiChangeButton(true);
                BattleSentaiComboEvent comboEvent = BattleManager.FindStackBattleEvent<BattleSentaiComboEvent>(0);
                // A stacked combo event that has already finished its loop means the combo is
                // spent: the pinch banner prompts a sentai change, and dealing opens under the
                // "SentaiCombo" key.
                if (comboEvent != null && comboEvent.IsLoopEnd()) {
                    BattleManager.UIControl.pinchModeUi.SetActive(true, "力を使い果たした！\n戦隊チェンジだ！");
                    HandsUi.EnableDealCard(true, "SentaiCombo");
                }
            }

            HandsUi.UpdateCardNavigation();
            HandsUi.ShowSameSentaiGuide();

            yield break;
        }

        /** シーケンス終了 **/
        public IEnumerator OnSequenceEnd() {
            yield break;
        }

    }
}

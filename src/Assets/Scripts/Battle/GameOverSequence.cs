/*
 * Plays the end of a battle that stopped without a clear, driven by SequenceManager.endCond. It
 * sends the end request and waits for its BattleClearDto, then picks the closing music. TIME_UP
 * runs the time-up banner, a one-time tutorial and the reward screen before moving on to
 * RetrySequence. Every other end condition shows a one-time tutorial, wires the retry and back
 * buttons, and opens the game-over screen. Scene changes then happen only from those buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/**
 * 終了シーケンス
 **/
namespace Sentai {
    public class GameOverSequence : MonoBehaviour, IEventSystemHandler, SequenceEvent {

        private GameOverSequence () { }

		public static GameOverSequence Instance {
			get { return Singleton<GameOverSequence>.Instance; }
		}
		 

        /** シーケンス開始 **/
        public IEnumerator OnSequenceStart() {
            Debug.Log("GAME_OVER_SEQUENCE");

			// カードフレームの残りを削除
			CardModelManager.DestroyAllPoolCardFrame();

            // AUTOモードなら敗北してしまったので
            DeckAutoManager.SetAutoMode(false);

            BattleClearDto clearDto = null;
            // Only the success callback sets clearDto, and the wait further down polls each frame
            // until it arrives.
            BattleRequest.End(BattleStageManager.mStage.stageId, SequenceManager.endCond, BattleManager.PlayTime, (form) => {
                                                                       clearDto = form.battleClearDto;
                                                                   }, null);

            // あまりに速く勝負がついてしまった時にゲームオーバーと勝利ジングルのデジャブを防ぐ処置
            if (BattleManager.PlayTime < BattleStageManager.GetTimeLimit()) {
                yield return new WaitForSeconds(1.0f);
            }

            // 終了データを待つ
            while (clearDto == null) {
                yield return 0;
            }

            // 終了BGM設定
            AtomSoundManager.StopBgm();
            // TIME_UP counts as a win and gets the victory music; every other end condition gets
            // the defeat music.
            switch(SequenceManager.endCond) {
                case BattleRequest.Flag.TIME_UP: SceneChangeManager.PlayBgm(BgmCue.BattleWin); break;
                default: SceneChangeManager.PlayBgm(BgmCue.BattleLose); break;
            }

            switch(SequenceManager.endCond) {
                // The TIME_UP steps run strictly in order: banner open, click to close, optional
                // tutorial, reward screen, then retry.
                case BattleRequest.Flag.TIME_UP: {
                    bool wait;
                    // タイムアップ演出を待つ
                    wait = true;
                    // Each UI step reports completion through a callback that clears wait, and the
                    // coroutine polls the flag every frame.
                    BattleManager.UIControl.gameOverUi.TimeUpOpen(() => {
                        wait = false;
                    });
                    while(wait) yield return 0;

                    wait = true;
                    BattleManager.UIControl.gameOverUi.SetClickClose(() => {
                        wait = false;
                    });
                    while(wait) yield return 0;

                    // One-time tutorial: while the stored flag is false, battle time is paused and
                    // the flag is requested to be stored as true. The tutorial's callback resumes
                    // time and releases the wait. Once the flag is stored, this branch is skipped.
                    if (ServerData.Get<bool>("Tutorial_TimeUp", false) == false) {
                        wait = true;
                        BattleTimeControl.pauseTimeScale = 0;
                        ServerData.RequestAddData("Tutorial_TimeUp", true, () => {
                        });
                        TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialTimeUp, () => {
                                                               wait = false;
                                                               BattleTimeControl.pauseTimeScale = 1;
                                                           });
                    }
                    while(wait) yield return 0;

                    // getAsset runs to completion as its own coroutine before Open, so the reward
                    // screen only opens after its assets have loaded for clearDto.
                    wait = true;
                    yield return SingletonMonoBehaviour<BattleManager>.Instance.StartCoroutine(BattleManager.UIControl.rewardUi.getAsset(clearDto));
                    BattleManager.UIControl.rewardUi.Open(clearDto, () => {
                                                   wait = false;
                                               }, true);
                                               
                    while(wait) yield return 0;

                    // Hands the stage over to RetrySequence, which reloads decks and shows the
                    // retry screen.
                    SequenceManager.ToRetrySequence();
                } break;

                default: {
                    bool wait_gameover = false;

                    // TIME_OVER and every other non-TIME_UP condition each have their own one-time
                    // tutorial, using the same pause-and-flag steps as the TIME_UP branch.
                    if (SequenceManager.endCond == BattleRequest.Flag.TIME_OVER) {
                        if (ServerData.Get<bool>("Tutorial_TimeOver", false) == false) {
                            BattleTimeControl.pauseTimeScale = 0;
                            wait_gameover = true;
                            ServerData.RequestAddData("Tutorial_TimeOver", true, () => {
                            });
                            TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialTimeOver, () => {
                                                                   wait_gameover = false;
                                                                   BattleTimeControl.pauseTimeScale = 1;
                                                               });
                        }
                        while(wait_gameover) yield return 0;
                    } else {
                        if (ServerData.Get<bool>("Tutorial_GameOver", false) == false) {
                            BattleTimeControl.pauseTimeScale = 0;
                            wait_gameover = true;
                            ServerData.RequestAddData("Tutorial_GameOver", true, () => {
                            });
                            TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialGameOver, () => {
                                                                   wait_gameover = false;
                                                                   BattleTimeControl.pauseTimeScale = 1;
                                                               });
                        }
                        while(wait_gameover) yield return 0;
                    }

                    // Handlers are attached before GameOverOpen so the buttons work as soon as the
                    // screen appears. Retry returns to Survival or DojoParty if the battle came
                    // from there, and to DeckBrowse otherwise.
                    BattleManager.UIControl.gameOverUi.OnClickRetryEvent += () => {
                        AtomSoundManager.StopEverything();
                        AtomSoundManager.PlaySe(SeCue.button_touch);
                        if(SceneManager.PrevSceneId == SceneID.Survival) {
                            SceneChangeManager.SceneChange(SceneID.Battle, SceneID.Survival);
                        } else if(SceneManager.PrevSceneId == SceneID.DojoParty) {
                            SceneChangeManager.SceneChange(SceneID.Battle, SceneID.DojoParty);
                        } else {
                            SceneChangeManager.SceneChange(SceneID.Battle, SceneID.DeckBrowse);
                        }
                    };

                    // Back goes to Survival, to DojoSelect from DojoParty, and from DeckBrowse to
                    // DojoSelect in dojo mode or StageSelect otherwise; any other previous scene
                    // goes Home.
                    BattleManager.UIControl.gameOverUi.OnClickBackEvent += () => {
                        AtomSoundManager.StopEverything();
                        AtomSoundManager.PlaySe(SeCue.button_touch);
                        if(SceneManager.PrevSceneId == SceneID.Survival) {
                            SceneChangeManager.SceneChange(SceneID.Battle, SceneID.Survival);
                        } else if(SceneManager.PrevSceneId == SceneID.DojoParty) {
                            SceneChangeManager.SceneChange(SceneID.Battle, SceneID.DojoSelect);
                        } else if(SceneManager.PrevSceneId == SceneID.DeckBrowse) {
                            if(SceneChangeManager.IsDojoMode) {
                                SceneChangeManager.SceneChange(SceneID.Battle, SceneID.DojoSelect);
                            } else {
                                SceneChangeManager.SceneChange(SceneID.Battle, SceneID.StageSelect);
                            }
                        } else {
                            SceneChangeManager.SceneChange(SceneID.Battle, SceneID.Home);
                        }
                    };

                    // No completion callback is passed, so the coroutine ends here and this path
                    // starts no further sequence.
                    BattleManager.UIControl.gameOverUi.GameOverOpen(null);

                } break;

            }
        }

        /** シーケンス終了 **/
        public IEnumerator OnSequenceEnd() {
            // Has no teardown; StartSequence still calls it when the flow leaves this sequence.
            yield break;
        }

    }
}

/*
 * Runs after a stage ends, reached from STAGE_END or from the time-up path of GameOverSequence. It
 * reloads decks and waits for them, then picks the closing screen: a tutorial stage's final
 * message leading to a fixed scene, a dialog back home when no wars pattern is selected, or the
 * retry UI. It then attaches Next, Retry and Return handlers to retryUi. Those handlers route to
 * the next scene from the previous scene and the current stage data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/**
 * リトライシーケンス
 **/
namespace Sentai {
    public class RetrySequence : IEventSystemHandler, SequenceEvent {

        private RetrySequence () { }

		public static RetrySequence Instance {
			get { return Singleton<RetrySequence>.Instance; }
		}
		 
        /** シーケンス開始 **/
        public IEnumerator OnSequenceStart() {
            Debug.Log("RETRY_SEQUENCE");
             bool isComplete = false;
             // The load starts before the one-second wait, so the total delay is whichever is
             // longer: a 0.3 s load still waits about 1 s, and a 2 s load waits about 2 s.
             DeckManager.LoadDecks(()=>{
            	 isComplete = true;
             });

              yield return new WaitForSeconds(1f);
                
             while(!isComplete){
            	 yield return 0;
             }
             // With no retry UI in the scene, control goes to TermsOfService and no handlers are
             // attached.
             if(BattleManager.UIControl.retryUi == null){
				SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.TermsOfService);
				yield break;
			 }
         	// Each tutorial stage shows its closing message, and that message's callback makes the
         	// scene change.
         	if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1){
        		TutorialUi.Init(TutorialManager.GetTutorialMessage(TutorialManager.TutorialType.TutorialStageEnd_1),()=>{
					SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Opening);
					Debug.Log("【チュートリアル１完了】");
				});
         	}else if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2){
         		TutorialUi.Init(TutorialManager.GetTutorialMessage(TutorialManager.TutorialType.TutorialStageEnd_2),()=>{
                    SceneChangeManager.gashaSeriesID = TutorialManager.TutorialGashaId;
					SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Gasha);
					Debug.Log("【チュートリアル１完了】");
				});
         	}else if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3){
         		TutorialUi.Init(TutorialManager.GetTutorialMessage(TutorialManager.TutorialType.TutorialStageEnd_3),()=>{
					// Tutorial 3 continues into a movie stage: its cut scene is set to return to
					// Opening, and the scene change waits for the start request's callback.
					SceneChangeManager.CurrentStageIndex = TutorialManager.TutorialStageId_Movie2;
					MStage mStage = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
					CutSceneEventManager.SetEvent(mStage.productionFile,Sentai.SceneID.Opening);				
					BattleRequest.Start(SceneChangeManager.CurrentStageIndex, 0, () => {
						SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.CutSceneEvent);
					});
				});
         	}else if(SceneChangeManager.selectWarsPattern == SceneChangeManager.WarsPattern.No){
       	  		// With no wars pattern the player can only go Home, confirmed through a one-button
       	  		// dialog.
       	  		SystemDialog.OpenDialogOneButton("確認", TextManager.GetExternalConstText("BattleEndReturnHome", "ホームに戻ります"), delegate () {
       	 			SystemDialog.CloseDialog(delegate () {
       	 				SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Home);
       	 			});
       	 		});
			}else{
             	BattleManager.UIControl.retryUi.Init();
			}


                // These handlers are attached after whichever screen was chosen above, and act
                // only when retryUi raises the matching event. Next is refused with a Home dialog
                // when no wars pattern is selected.
                BattleManager.UIControl.retryUi.OnClickNextEvent += () => {
		            if(SceneChangeManager.selectWarsPattern == SceneChangeManager.WarsPattern.No){
			            SystemDialog.OpenDialogOneButton("確認", TextManager.GetExternalConstText("NextStageNoneWarsPatter", "次のステージに行くことができません\nホームに戻ります"), delegate () {
							SystemDialog.CloseDialog(delegate () {
								SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Home);
							});
						});
						return;
		            }

                    if(SceneManager.PrevSceneId == SceneID.Survival) {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Survival);
                    } else if(SceneManager.PrevSceneId == SceneID.DojoParty) {
						// From DojoParty, Next selects the stage's nextStageId and flags
						// TryNextStage for StageSelect, but leaves the deck index unchanged.
						SceneChangeManager.CurrentStageIndex = BattleStageManager.mStage.nextStageId;
                        SceneChangeManager.TryNextStage = true;
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.StageSelect);
                    } else {
						// Otherwise Next also switches the deck to the chapter's deck, so a
						// following boss stage is fought with the same team.
						SceneChangeManager.CurrentStageIndex = BattleStageManager.mStage.nextStageId;
						SceneChangeManager.TryNextStage = true;
						//次のステージがボスの時は同じ隊をそのままつかってほしい
                        SceneChangeManager.CurrentDeckIndex = WarsManager.GetChapterDeckId(BattleStageManager.mStage.chapterId);
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.StageSelect);

						//ついで通信
						RequestQueuePack pack = Api.CreateReqeustQueuePack(() => {}, null);
						// Queued in one pack with a log request: it stores the next stage id under
						// "stageid_" plus that same id, then sends the pack right after the scene
						// change is requested.
						ServerData.RequestAddDataPack(pack, "stageid_" + BattleStageManager.mStage.nextStageId, SceneChangeManager.CurrentStageIndex);
						LogManager.RequestLog(pack);
						Api.StartReqeustQueuePack(pack);
                	}
		        };

                // Retry goes back to Survival or DojoParty if the battle came from there, and to
                // DeckBrowse otherwise.
                BattleManager.UIControl.retryUi.OnClickRetryEvent += () => {
                    if(SceneManager.PrevSceneId == SceneID.Survival) {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Survival);
                    } else if(SceneManager.PrevSceneId == SceneID.DojoParty) {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.DojoParty);
                    } else {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.DeckBrowse);
                    }
                    
		        };

                // Return goes Home when no wars pattern is set; otherwise Survival returns there,
                // DojoParty and DeckBrowse both go to StageSelect, and anything else goes Home.
                BattleManager.UIControl.retryUi.OnClickReturnEvent += () => {
		            if(SceneChangeManager.selectWarsPattern == SceneChangeManager.WarsPattern.No){
			            SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Home);
						return;
		            }
                    if(SceneManager.PrevSceneId == SceneID.Survival) {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Survival);
                    } else if(SceneManager.PrevSceneId == SceneID.DojoParty) {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.StageSelect);
                    } else if(SceneManager.PrevSceneId == SceneID.DeckBrowse) {
                        if(SceneChangeManager.IsDojoMode) {
                            SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.StageSelect);
                        } else {
                            SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.StageSelect);
                        }
                    } else {
                        SceneChangeManager.SceneChange(Sentai.SceneID.Battle, Sentai.SceneID.Home);
                    }
		        };

        }

        /** シーケンス終了 **/
        public IEnumerator OnSequenceEnd() {
            // Has no teardown; StartSequence still calls it on leaving.
            yield break;
        }

    }
}

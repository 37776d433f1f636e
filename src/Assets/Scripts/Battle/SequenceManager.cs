/*
 * Drives the battle scene as a state machine over singleton sequence objects, each started as a
 * coroutine on this MonoBehaviour. Scene initialisation starts STAGE_START. NextSequence then
 * walks STAGE_START, BATTLE_START, BATTLE, BATTLE_END, and then either another BATTLE_START or
 * STAGE_END, followed by RETRY. ToGameOverSequence and ToRetrySequence jump straight to their
 * targets. The static endCond is the end condition shared with GameOverSequence, and it also
 * blocks a second ending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/**
 * シーケンス建ち上げ、シーケンス移行の演出管理クラス
 **/
namespace Sentai {
	public class SequenceManager : SingletonMonoBehaviour<SequenceManager>, IEventSystemHandler, IPreLoadAssetSettingEvent, SceneInitializer {
        /** シーケンスのタイプ **/
        public enum SequenceType {
            NONE,
            STAGE_START,
            BATTLE_START,
            BATTLE_INIT,
            BATTLE,
            BATTLE_END,
            STAGE_END,
            RETRY,
            GAME_OVER
        };

        /**
         * シーケンスのマップ
         **/
        private Dictionary<SequenceType, SequenceEvent> sequenceMap;

        /**
         * 現在のシーケンスのタイプ
         **/
        private SequenceType currentSequenceType;

        /**
         * 最後に実行されていたシーケンスのタイプ
         **/
        private SequenceType prevSequenceType;


        /// <summary>
        /// Reset to false on wake; GetCurrentSequenceType reads it to tell the deck intro phase
        /// apart from real combat.
        /// </summary>
        public static bool IsBattleStart = false;

        /// <summary>
        /// The menu button stays disabled from scene start until BattleStartSequence enables it at
        /// the end of its opening.
        /// </summary>
        IEnumerator SceneInitializer.Initialize() {
             BattleManager.UIControl.SetEnableMenuButton(false);
             TutorialManager.ResetFlags();
			StartSequence( SequenceType.STAGE_START );
			yield break;
        }

        IEnumerator SceneInitializer.OnStart() {
            SingletonMonoBehaviour<HandsUi>.Instance.StartDrawCardQueueObserver();
            yield break;
        }

        /// <summary>
        /// BATTLE means the battle is still running. Any other value means an ending has already
        /// been chosen, and ToGameOverSequence then refuses to start again.
        /// </summary>
        public static BattleRequest.Flag endCond { get; protected set; }
        
        /// <summary>
        /// Maps seven types to their sequence singletons; NONE and BATTLE_INIT are left unmapped.
        /// </summary>
        private void AwakeSingleton () {
            //シーケンスマップの設定
            sequenceMap = new Dictionary<SequenceType, SequenceEvent>( );
            sequenceMap.Add( SequenceType.STAGE_START, StageStartSequence.Instance );
            sequenceMap.Add( SequenceType.BATTLE_START, BattleStartSequence.Instance );
            sequenceMap.Add( SequenceType.BATTLE, BattleSequence.Instance );
            sequenceMap.Add( SequenceType.BATTLE_END, BattleEndSequence.Instance );
            sequenceMap.Add( SequenceType.STAGE_END, StageEndSequence.Instance );
            sequenceMap.Add( SequenceType.RETRY, RetrySequence.Instance );
            sequenceMap.Add( SequenceType.GAME_OVER, GameOverSequence.Instance);

            currentSequenceType = SequenceType.NONE;
            prevSequenceType = SequenceType.NONE;

            IsBattleStart = false;
            endCond = BattleRequest.Flag.BATTLE;
        }

        public IEnumerator OnPreLoadAssetSetting() {
            Debug.Log("SequenceMangaer Init");
            List<string> pathList = new List<string>();
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));
            yield break;
        }

        /**
         * 現在のシーケンスのタイプを取得する
         * @return シーケンスのタイプ
         **/
        public static SequenceType GetCurrentSequenceType () {
            //戦闘 かつ バトル行動開始していない はデッキ演出の段階ですよ
            if (Instance.currentSequenceType == SequenceType.BATTLE && IsBattleStart == false && BattleStageManager.IsDeckBattle()) {
                // Example: in a deck battle whose current type is BATTLE and IsBattleStart is
                // false, callers see BATTLE_INIT; once IsBattleStart is true they see BATTLE.
                return SequenceType.BATTLE_INIT;
            }
            return Instance.currentSequenceType;
        }

        /**
         * 次のシーケンスへ
         * @return なし
         **/
        public static void NextSequence () {
            // A type with no case here (GAME_OVER, NONE, or RETRY, which maps to NONE) leaves
            // nextType as NONE, so nothing new starts.
            SequenceType nextType = SequenceType.NONE;
            Debug.Log(Instance.currentSequenceType.ToString());
            switch ( Instance.currentSequenceType ) {
                //-STAGE_START-//
                case SequenceType.STAGE_START: {
                    //戦闘開始へ
                    nextType = SequenceType.BATTLE_START;
                } break;


                //-BATTLE_START-//
                case SequenceType.BATTLE_START: {
                    //バトルへ
                    nextType = SequenceType.BATTLE;
                } break;


                //-BATTLE-//
                case SequenceType.BATTLE: {
                    //戦闘終了へ
                    nextType = SequenceType.BATTLE_END;
                } break;


                //-BATTLE_END-//
                case SequenceType.BATTLE_END: {
                    //残りのステージ数があれば
                    if ( !BattleStageManager.IsEndBattle() ) {
                        //次の戦闘開始へ
                        nextType = SequenceType.BATTLE_START;
                    } else {
                        //ステージ終了へ
                        endCond = BattleRequest.Flag.BATTLE_CLEAR;    //必ず設定
                        // Set before STAGE_END starts, so a later ToGameOverSequence call finds
                        // endCond no longer BATTLE and is refused.
                        nextType = SequenceType.STAGE_END;
                    }
                } break;


                //-STAGE_END-//
                case SequenceType.STAGE_END: {
                    //リトライ（報酬画面など）へ
                    nextType = SequenceType.RETRY;
                } break;


                //-RETRY-//
                case SequenceType.RETRY: {
					//リトライ終了
					nextType = SequenceType.NONE;
                } break;
            }

			//次のシーケンスがある場合はスタートさせる
			if ( nextType != SequenceType.NONE ) {
				StartSequence( nextType );
			}
		}

        /**
        * @ref BattleRequest終了条件
        **/
        public static void ToGameOverSequence(BattleRequest.Flag endCond) {
             // The first end condition wins: with endCond still BATTLE, a TIME_UP call records
             // TIME_UP and starts GAME_OVER, and any later call only logs an error.
             if(SequenceManager.endCond == BattleRequest.Flag.BATTLE) {
                    SequenceManager.endCond = endCond;
                    StartSequence(SequenceType.GAME_OVER);
             } else {
                Debug.LogError("すでに終了演出に入っています");
             }
        }

        /**
        * リトライシーケンスへ
        **/
        public static void ToRetrySequence() {
            // Bypasses NextSequence, so GameOverSequence can reach RETRY from GAME_OVER, which has
            // no NextSequence case.
            StartSequence(SequenceType.RETRY);
        }

        /**
         * シーケンスの建ち上げ
         * @return なし
         **/
        private static void StartSequence( SequenceType type ) {

			//最初のシーケンスではなければ現在のシーケンスを終了する
			if ( Instance.currentSequenceType != SequenceType.NONE ) {
				// The type passed in must be mapped, or the dictionary indexer throws. The old
				// sequence's end coroutine starts before the new sequence's start coroutine.
				Instance.StartCoroutine( Instance.sequenceMap[Instance.currentSequenceType].OnSequenceEnd() );
			}

			//次のシーケンスを開始
			Instance.StartCoroutine( Instance.sequenceMap[ type ].OnSequenceStart() );

            //ステートの変更
            Instance.prevSequenceType = Instance.currentSequenceType;
			// The state changes only after both coroutines have started. Unity runs each one up to
			// its first yield, so the new sequence's first synchronous steps still see the
			// previous type as current.
			Instance.currentSequenceType = type;
		}
    }
}

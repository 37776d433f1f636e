/*
 * Records when each tutorial step is finished and starts the in-battle super-skill prompts. Each
 * method that takes a RequestQueuePack reads a boolean server value under "Tutorial" plus a
 * TutorialProgress name. Only while that value is still false does it add true for the same key to
 * the caller's pack. TutorialGashaEnd instead shows its message and then moves to deck browsing.
 * The static flags set holds the TutorialType values shown this session, and the two super-skill
 * checks read it to decide whether a prompt is still due.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// チュートリアル用クラス。
    /// </summary>
    public partial class TutorialManager : SingletonMonoBehaviour<TutorialManager>
    {
        /// <summary>出したフラグコレクション。</summary>
        public static HashSet<TutorialType> flags = new HashSet<TutorialType> ();

        /// <summary>
        /// Empties the shown-prompt set, so every check below that is guarded by flags treats its
        /// prompt as not yet shown.
        /// </summary>
        public static void ResetFlags()
        {
            flags.Clear ();
        }

        public static void TutorialMovieEnd ( RequestQueuePack pack )
        {
            // まだ動画チュートリアルを終えていない場合は、動画チュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Movie1, false );
            // The key is built from the enum name, so TutorialProgress.Movie1 gives
            // "TutorialMovie1". A value that is not stored reads as false through the default
            // argument.
            if ( !tutorialProgress )
            {
                // The pack only gets an entry while the stored flag is false, so a repeat call
                // after the flag is saved leaves the pack unchanged. Every pack-taking method
                // below follows this same pattern.
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.Movie1, true );
            }
        }

        public static void TutorialStage1End ( RequestQueuePack pack )
        {
            // まだ１ステージ目チュートリアルを終えていない場合は、１ステージ目チュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Stage1_1, false );
            if ( !tutorialProgress )
            {
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.Stage1_1, true );
            }
        }

        public static void TutorialStage2End ( RequestQueuePack pack )
        {
            // まだ２ステージ目チュートリアルを終えていない場合は、２ステージ目チュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Stage1_2, false );
            if ( !tutorialProgress )
            {
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.Stage1_2, true );
            }
        }

        public static void TutorialStartGashaEnd ( RequestQueuePack pack )
        {
            // まだガシャチュートリアルを終えていない場合は、ガシャチュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Gasha, false );
            if ( !tutorialProgress )
            {
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.Gasha, true );
                Debug.Log ( "【開始ガシャ完了】" );
            }
        }
        /// <summary>
        /// Shows the TutorialGashaEnd script through SetTutorial, which also adds the type to
        /// flags. It hands over a callback that prepares the third tutorial stage and leaves the
        /// gasha scene.
        /// </summary>
        public static void TutorialGashaEnd ()
        {
            SetTutorial ( TutorialManager.TutorialType.TutorialGashaEnd, () =>
             {
                 // ガシャの受け取り演出後は３ステージ目チュートリアルのステージを設定してデッキ画面へ
                 var currentStage = MasterDataStage.GetStageData(TutorialStageId_3);
                 SceneChangeManager.CurrentStageIndex = currentStage.stageId;
                 SceneChangeManager.CurrentDeckIndex = currentStage.deckId;
                 SceneChangeManager.selectWarsPattern = Stage.Type.TUTORIAL;
                 SceneChangeManager.SceneChange ( SceneID.Gasha, SceneID.DeckBrowse );
             } );
        }

        public static void TutorialStartDeckEditEnd ( RequestQueuePack pack )
        {
            // まだデッキ編集チュートリアルをしていない場合は、デッキ編集チュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.DeckEdit, false );
            if ( !tutorialProgress )
            {
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.DeckEdit, true );
            }
        }

        public static void TutorialStartCardLevelupEnd ( RequestQueuePack pack )
        {
            // まだカードレベルアップチュートリアルをしていない場合は、カードレベルアップチュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.CardLevelup, false );
            if ( !tutorialProgress )
            {
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.CardLevelup, true );
            }
        }

        public static void TutorialStage3End ( RequestQueuePack pack )
        {
            // まだ３ステージ目チュートリアルを終えていない場合は、３ステージ目チュートリアルのフラグを立てる
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Stage1_3, false );
            if ( !tutorialProgress )
            {
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.Stage1_3, true );
            }
        }

        public static void TutorialSSCardGetEnd ( System.Action callback = null )
        {
            // Acts only in the stage whose id equals TutorialStageId_3, and only while
            // TutorialStageFirstSSCardGet is absent from flags.
            if ( BattleStageManager.mStage.stageId == TutorialStageId_3 && !flags.Contains ( TutorialType.TutorialStageFirstSSCardGet ) )
            {
                // ここで手札を調べ、SSスキルを持っているかをチェックし、持っていたらこのチュートリアルを走らせます
                var hands = BattleCardManager.GetHands();
                bool isHoldSSCard = false;
                // Stops at the first hand card whose ssid1 resolves to skill data. An empty hand
                // leaves isHoldSSCard false, so no prompt starts.
                for ( int i = 0, imax = hands.Count; i < imax; i++ )
                {
                    var sSkill = MasterDataSkill.GetSKillData(hands[i].card.mCard.ssid1);
                    if(sSkill != null)
                    {
                        isHoldSSCard = true;
                        break;
                    }
                }
                if ( isHoldSSCard )
                {
                    BattleTutorialEvent.SetTutorial ( TutorialType.TutorialStageFirstSSCardGet, null, false );
                }
            }
        }

        public static void TutorialSSRedEnd ( System.Action callback = null )
        {
            // Order matters here: the card-get prompt must already be in flags and the red prompt
            // must not be, so this does nothing before the first is recorded.
            if ( BattleStageManager.mStage.stageId == TutorialStageId_3 && flags.Contains ( TutorialType.TutorialStageFirstSSCardGet ) && !flags.Contains ( TutorialType.TutorialStageFirstSS_Red ) )
            {
                // SSカード所持のチュートリアル後、まだ赤ダイヤのチュートリアルを出していなければ走らせます
                BattleTutorialEvent.SetTutorial ( TutorialType.TutorialStageFirstSS_Red, null, false );
            }
        }

        public static void TutorialMovie2End ( RequestQueuePack pack )
        {
            var tutorialProgress = ServerData.Get<bool> ( "Tutorial" + TutorialProgress.Movie2, false );
            // AdjustManager gets the TutorialEnd event only on this first pass. EndTutorial reads
            // the same Movie2 key.
            if ( !tutorialProgress )
            {
                // チュートリアル終了
                AdjustManager.AddEvent ( "TutorialEnd" );
                ServerData.RequestAddDataPack ( pack, "Tutorial" + TutorialProgress.Movie2, true );
            }
        }

        /// <summary>
        /// チュートリアルのマスク情報。
        /// </summary>
        public class Mask
        {
            /// <summary>
            /// Filled only by GetMaskInTutorial: message holds the whole raw segment, name its
            /// second '_' token, and rect the four numbers after it.
            /// </summary>
            public string message;
            public string name;
            public Rect rect;
        }
    }
}

/*
 * Battle-end step run by SequenceManager: it stops card dealing, waits for drags and remaining
 * battle events to settle, fades to black only when another battle in the stage follows, then
 * hands control to the next sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

/**
 * 戦闘終了シーケンス
 **/
namespace Sentai {
	public class BattleEndSequence : IEventSystemHandler, SequenceEvent {

		private const float FADE_TIME = 0.5f;

		private BattleEndSequence () { }

		public static BattleEndSequence Instance {
			get { return Singleton<BattleEndSequence>.Instance; }
		}

		/** シーケンス開始 **/
		public IEnumerator OnSequenceStart() {
			Debug.Log("BATTLE_END_SEQUENCE");
			HandsUi.EnableDealCard(false, "battleEnd");

			//オートが戦隊チェンジのトリガーを引いている途中なら引き終わるのを待ち、戦闘の後では選べない手札の選択を閉じる（時間が止まったままになる）
			while (HandsUi.IsDealingCardKey("drag")) {
				yield return 0;
			}
			HandsUi.SetDealingCard(false, "sentaiChange");

			//残っているイベントを待つ
			while (BattleManager.IsActiveBattleEvent(false)) {
				// Stops waiting once the current event reports IsLoopEnd, so a looping event does
				// not hold up the end sequence.
				if (BattleManager.GetCurrentBattleEvent().IsLoopEnd()) {
					break;
				}
				yield return 0;
			}

			//次のバトルがある場合は暗転して切り替える（明けるのは戦闘開始シーケンス）
			if (BattleStageManager.currentBattleIndex + 1 < BattleStageManager.GetBattleNum()) {
				BattleManager.UIControl.SetDisplayGaugeUi(false);
				// Divided by WorldTotalTimeScale, so a scale of 2 halves the wait to 0.25 s.
				yield return new WaitForSeconds(FADE_TIME / BattleTimeControl.WorldTotalTimeScale);
				FadeManager.FadeOut(FADE_TIME);
				yield return new WaitForSeconds(FADE_TIME);
			}

			SequenceManager.NextSequence();
			yield break;
		}

		/** シーケンス終了 **/
		public IEnumerator OnSequenceEnd() {
			yield break;
		}
	}
}

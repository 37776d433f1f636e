/*
 * Only sets up and tears down around the fight: the timer UI is shown when BattleStageManager
 * parsed a positive time limit, and the target is cleared when the sequence ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

/**
 * 戦闘中シーケンス
 * 戦闘はBattleManagerが進め、敵がいなくなるとBattleManagerが次のシーケンスへ送る
 **/
namespace Sentai {
	public class BattleSequence : IEventSystemHandler, SequenceEvent {

		private BattleSequence () { }

		public static BattleSequence Instance {
			get { return Singleton<BattleSequence>.Instance; }
		}

		/** シーケンス開始 **/
		public IEnumerator OnSequenceStart() {
			Debug.Log("BATTLE_SEQUENCE");
			if (BattleStageManager.IsTimeLimit()) {
				BattleManager.UIControl.battleTimerUi.SetEnableTimerUi(true);
			}
			yield break;
		}

		/** シーケンス終了 **/
		public IEnumerator OnSequenceEnd() {
			//倒した敵を狙わない
			BattleManager.SetTargetUnit(null);
			yield break;
		}
	}
}

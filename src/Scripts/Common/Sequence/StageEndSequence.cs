/*
 * Plays the stage-clear sequence as a coroutine. It reports the clear to the server, runs the
 * victory presentation (BGM, camera moves, effects and flashes), and then opens the reward screen
 * with the server's result. Player units are revived and reset to their base positions first, and
 * one of them is chosen as the unit the win camera follows. Control passes on through
 * SequenceManager.NextSequence only after the reward screen's close callback has fired.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Sentai
{
	public class StageEndSequence : IEventSystemHandler, SequenceEvent
	{
		private StageEndSequence() {}
		
		public static StageEndSequence Instance
		{
			get { return Singleton<StageEndSequence>.Instance; }
		}
		
		public IEnumerator OnSequenceStart()
		{
			Debug.Log("STAGE_END_SEQUENCE");
			BattleClearDto battleClearDto = null;
			// The clear request runs asynchronously. Its callback fills battleClearDto, which the
			// reward UI needs at the end.
			BattleRequest.End(BattleStageManager.mStage.stageId, BattleRequest.Flag.BATTLE_CLEAR, BattleManager.PlayTime, (form) =>{ battleClearDto = form.battleClearDto ; }, null);
			// The 3-second pause always elapses first. The loop below then waits a frame at a time
			// until the response arrives, so the total wait is the longer of the two.
			yield return new WaitForSeconds(3.0f);
			while(battleClearDto == null) yield return 0;
			
			AtomSoundManager.AllStopLoopSe();
			
			// b : BGM 勝利ファンファーレ
			SceneChangeManager.PlayBgm(BgmCue.BattleWin);
			
			// 最後に行動したUnitを取得
			BattleUnit finisher = BattleManager.LastActionUnit;
			
			// 戦隊カードのリスト取得
			List<BattleUnit> playerUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
			// for Cache
			BattleManager.UpdateBasePosition(BattleUnit.UnitType.Player, false);
			
			int max = playerUnits.Count;
			for(int i=0; i<max; i++)
			{
				// Defeated players are revived so that every member can appear in the victory
				// shot.
				if(playerUnits[i].hp <= 0)
				{
					playerUnits[i].SetResurrection(1f);
				}
				playerUnits[i].ResetBasePosition();
			}
			
			// 最終アクションが敵の場合はランダム
			if(finisher == null || finisher.type == BattleUnit.UnitType.Enemy)
			{
				// A random living player becomes the finisher, and if none are alive the whole
				// list is used. Random.Range with ints excludes the upper bound, so with three
				// living units the index is 0, 1 or 2.
				List<BattleUnit> units = playerUnits.FindAll(x => x.hp > 0);
				if(units.Count <= 0) units = playerUnits;
				finisher = units[Random.Range(0, units.Count)];
			}
			
			// The gauge, main UI and menu button are hidden before the win camera starts.
			BattleManager.UIControl.SetDisplayGaugeUi(false);
			BattleManager.UIControl.SetDisplayMainUi(false);
			BattleManager.UIControl.SetEnableMenuButton(false);
			
			// c : 勝利カメラ用アニメーション実行
			BattleEventCamera.StartCameraAnimation(BattleEventCamera.GetWinZoomCameraAnimation(playerUnits.Count), finisher, null, 1f);
			while(BattleEventCamera.UpdateCameraAnimation(BattleTimeControl.WorldDeltaTime) == false) yield return 0;
			
			// そのまま勝利ポーズ
			BattleEventCamera.StartCameraAnimation(BattleEventCamera.CA_WIN_ZOOM_02, finisher, null, 1f);
			
			// 帯出現
			BattleManager.UIControl.rewardUi.Victory(null);
			
			// This gives the victory banner time before the firewalls appear. The second camera
			// animation keeps running and is waited out after the effects are spawned.
			yield return new WaitForSeconds(1.5f);
			
			// エフェクト生成
			EffectManager.CreateEffect(Effect.eff_firewall, new Vector3(-2, 0, -5.5f), Quaternion.identity);
			// The three firewalls start at 0, 0.2 and 0.4 seconds, in the order left, right,
			// centre.
			EffectManager.CreateEffectDelay(Effect.eff_firewall, new Vector3(2, 0, -5.5f), Quaternion.identity, 0.2f);
			EffectManager.CreateEffectDelay(Effect.eff_firewall, new Vector3(0, 0, -5), Quaternion.identity, 0.4f);
			
			while(BattleEventCamera.UpdateCameraAnimation(BattleTimeControl.WorldDeltaTime) == false) yield return 0;
			
			// This is the first of three flashes. After a 0.3-second pause, two more surround the
			// explosions, which use the same three positions as the firewalls.
			BattleManager.UIControl.rewardUi.Flash();
			yield return new WaitForSeconds(0.3f);
			
			// UIの爆発エフェクト(フラッシュ)
			BattleManager.UIControl.rewardUi.Flash();
			
			// エフェクト生成
			EffectManager.CreateEffect(Effect.eff_explosion, new Vector3(-2, 0, -5.5f), Quaternion.identity);
			EffectManager.CreateEffect(Effect.eff_explosion, new Vector3(0, 0, -5), Quaternion.identity);
			EffectManager.CreateEffect(Effect.eff_explosion, new Vector3(2, 0, -5.5f), Quaternion.identity);
			
			// UIの爆発エフェクト(フラッシュ)
			BattleManager.UIControl.rewardUi.Flash();
			
			// A radial blur starts and is then ended over 0.5 seconds to go with the explosions.
			BattleManager.CameraControl.postEffect.StartRadialBlur(0f, 0.5f);
			BattleManager.CameraControl.postEffect.EndBlur(0.5f);
			
			yield return new WaitForSeconds(1f);
			
			// チュートリアル処理
			if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1)
			{
				// On the first tutorial stage, a tutorial event runs here with a second of padding
				// on each side. The sequence waits until the event's loop ends, or continues if no
				// event was created.
				yield return new WaitForSeconds(1f);
				BattleTutorialEvent tutorialEvent = BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Victory, null, true);
				while(tutorialEvent != null && !tutorialEvent.IsLoopEnd()) yield return 0;
				yield return new WaitForSeconds(1f);
			}
			
			bool wait = true;
			// getAsset is started on the BattleManager singleton and yielded, so the reward screen
			// opens only after that coroutine completes.
			yield return SingletonMonoBehaviour<BattleManager>.Instance.StartCoroutine(BattleManager.UIControl.rewardUi.getAsset(battleClearDto));
			// The close callback clears wait, which holds the sequence until the reward screen is
			// dismissed.
			BattleManager.UIControl.rewardUi.Open(battleClearDto, () => wait = false, false);
			while(wait) yield return 0;
			
			// Sequence終了
			SequenceManager.NextSequence();
			yield break;
		}
		
		/// <summary>
		/// This sequence has nothing to tear down when it ends.
		/// </summary>
		public IEnumerator OnSequenceEnd()
		{
			yield break;
		}
	}
}

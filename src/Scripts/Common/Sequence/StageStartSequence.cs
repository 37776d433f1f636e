/*
 * Prepares a stage before battle: after one frame it initializes the stage through BattleManager,
 * hides every player unit's model, initializes the card manager and passes control to the next
 * sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.EventSystems;

namespace Sentai
{
	public class StageStartSequence : IEventSystemHandler, SequenceEvent
	{
		private StageStartSequence() {}
		
		public static StageStartSequence Instance
		{
			get { return Singleton<StageStartSequence>.Instance; }
		}
		
		public IEnumerator OnSequenceStart()
		{
			Debug.Log("STAGE_START_SEQUENCE");
			// Initialization is deferred by one frame after the sequence starts.
			yield return 0;
			BattleManager.StageStartInit();
			
			// b : 各プレイヤー出現演出
			List<BattleUnit> unitList = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
			int max = unitList.Count;
			for(int i=0; i<max; i++)
			{
				// 非表示に
				unitList[i].modelAccessor.SetDisplay(false);
			}
			BattleCardManager.Init();
			
			// Sequence終了
			SequenceManager.NextSequence();
			yield break;
		}
		
		public IEnumerator OnSequenceEnd()
		{
			yield break;
		}
	}
}

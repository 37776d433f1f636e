/*
 * Brings one or more enemies onto the field. Each queued enemy becomes a unit, enemy base
 * positions are recomputed and the new units are hidden. After 0.5 s the units enter in random
 * order, 0.5 s apart, each placed 10 units along z from its base position and jumped onto it. The
 * event ends once every jump has finished, and enemies added after the loop starts are not
 * spawned.
 */
using System.Collections.Generic;

namespace Sentai
{
	public class BattleEnemyEntryEvent : BattleEvent
	{
		// Fields
		private const float ENTRY_TIME = 0.5f;
		private const float SERIF_TIME = 0.5f;
		private const float END_WAIT_TIME = 1f;
		private List<EnemyDto> addEnemys = new List<EnemyDto>();

		// Constructors
		public BattleEnemyEntryEvent(EnemyDto enemy)
		{
			this.addEnemys.Add(enemy);
		}

		/// <summary>
		/// Must be called before the event loop begins, because addEnemys is read only at its
		/// start.
		/// </summary>
		public void AddEntryEnemy(EnemyDto enemy)
		{
			this.addEnemys.Add(enemy);
		}

		protected override System.Collections.IEnumerator EventLoopOverride()
		{
			BattleLegendMemoryEvent legendMemoryEvent = new BattleLegendMemoryEvent(false);
			int num = this.addEnemys.Count;
			for (int j = 0; j < num; j++)
			{
				BattleUnit unit = BattleManager.AddUnit(this.addEnemys[j], false);
				base.units.Add(unit);
			}
			BattleManager.UpdateBasePosition(BattleUnit.UnitType.Enemy, false);
			List<System.Collections.IEnumerator> entryEvents = new List<System.Collections.IEnumerator>();
			num = base.units.Count;
			for (int j = 0; j < num; j++)
			{
				base.units[j].ResetBasePosition();
				base.units[j].modelAccessor.SetDisplay(false);
			}
			BattleEvent.EventTimer timer = base.CreateTimer(.5f, 1f);
			while (!timer.isEnd)
			{
				yield return 0;
			}
			int count = 0;
			// Ordering by fresh Guids shuffles the units, so the delays 0, 0.5, 1.0 and so on are
			// assigned in random order.
			foreach (BattleUnit unit in System.Linq.Enumerable.OrderBy(base.units, (BattleUnit i) => System.Guid.NewGuid()))
			{
				entryEvents.Add(this.EntryUnit(unit, .5f * count));
				count++;
			}
			// All entry coroutines advance together once per frame, and RemoveAll drops each one
			// as soon as its MoveNext returns false.
			while (0 < entryEvents.Count)
			{
				entryEvents.RemoveAll((System.Collections.IEnumerator x) => !x.MoveNext());
				yield return 0;
			}
		}

		protected System.Collections.IEnumerator EntryUnit(BattleUnit unit, float wait)
		{
			BattleEvent.EventTimer timer = base.CreateTimer(wait, 1f);
			while (!timer.isEnd)
			{
				yield return 0;
			}
			unit.transform.position = unit.basePosition + new UnityEngine.Vector3(0f, 0f, 10f);
			unit.modelAccessor.SetDisplay(true);
			unit.JumpMovePosition(unit.basePosition, true, false);
			yield return 0;
			while (unit.isMove)
			{
				yield return 0;
			}
		}

		public override int EventPriority()
		{
			return 400;
		}
	}
}

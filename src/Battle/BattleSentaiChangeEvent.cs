/*
 * Clears every current player unit off the field so another sentai can enter, then resets the
 * sentai-change flag and records the change. Unless an extinction event has connected and called
 * SetExtinction, each unit first walks back 10 along Z, flashes black and plays a run animation
 * for a one-second timer before removal. On extinction the units are removed at once. An optional
 * callback passed to the constructor is added to the init callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleSentaiChangeEvent : BattleEvent
{
	private int sentaiId;

	private bool isSentaiChange;

	private bool isExtinction;

	public BattleSentaiChangeEvent(int sentaiId, System.Func<BattleEvent, bool> callback = null)
	{
		this.sentaiId = sentaiId;
		isExtinction = false;
		if (callback != null)
		{
			initCallback += callback;
		}
	}

	public void Init(bool isSentaiChange)
	{
		this.isSentaiChange = isSentaiChange;
	}

	public void SetExtinction()
	{
		isExtinction = true;
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		Vector3 move = new Vector3(0f, 0f, -10f);
		// Copied so the removal loop below walks a fixed snapshot of the units.
		List<BattleUnit> playerUnits = new List<BattleUnit>(BattleManager.GetBattleUnits(BattleUnit.UnitType.Player));
		int num = playerUnits.Count;
		if (num > 0)
		{
			int cost = 0;
			int max = playerUnits.Count;
			for (int i = 0; i < max; i++)
			{
				cost += playerUnits[i].card.mCard.cost;
				if (!isExtinction)
				{
					Vector3 position = playerUnits[i].transform.position;
					playerUnits[i].SetBasePosition(position + move, 180f);
					playerUnits[i].MoveBasePosition(1f, false);
					playerUnits[i].modelAccessor.color.AddFlashEffect(1f, Color.black, ColorBlender.BlendType.Add);
					playerUnits[i].modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Run), 0f);
				}
			}
			if (!isExtinction)
			{
				BattleEvent.EventTimer timer = CreateTimer(1f, 1f);
				while (!timer.isEnd)
				{
					yield return 0;
				}
			}
			max = playerUnits.Count;
			for (int i = 0; i < max; i++)
			{
				BattleManager.RemoveUnit(playerUnits[i]);
			}
			yield return 0;
		}
		BattleManager.IsSentaiChange = false;
		// Two counters are saved: a general one and one keyed by sentai id, e.g.
		// SENTAI_CHANGE_SENTAI_5 for id 5.
		BattleRecordManager.Save<int>("SENTAI_CHANGE", 1, 0);
		BattleRecordManager.Save<int>("SENTAI_CHANGE_SENTAI_" + sentaiId, 1, 0);
		yield return 0;
	}

	public override int EventPriority()
	{
		return 200;
	}

	public override bool IsStackCountEvent()
	{
		return true;
	}
}
}

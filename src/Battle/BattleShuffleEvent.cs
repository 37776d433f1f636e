/*
 * Plays the shuffle sound, records a shuffle and lets one enemy punish it. Among enemies with a
 * SHUFFLE_DAMAGE passive, one is picked at random. If a GUARD_SHUFFLE_DAMAGE legend effect is
 * active, a guard popup appears over that enemy instead of damage. Otherwise the enemy's
 * deck-damage action with skill 90011 is nested and awaited. With no such enemy, nothing further
 * happens.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleShuffleEvent : BattleEvent
{
	private BattleCard card;

	public BattleShuffleEvent()
	{
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		AtomSoundManager.PlaySe(SeCue.battle_shuffle);
		BattleRecordManager.Save<int>("SHUFFLE", 1, 0);
		List<BattleUnit> counterUnits = new List<BattleUnit>();
		List<BattleUnit> unitList = BattleManager.GetBattleUnits(BattleUnit.UnitType.Enemy);
		int max = unitList.Count;
		for (int i = 0; i < max; i++)
		{
			if (0 < PassiveSkill.GetEffects(unitList[i], PassiveSkill.Effect.SHUFFLE_DAMAGE).Count)
			{
				counterUnits.Add(unitList[i]);
			}
		}
		if (counterUnits.Count > 0)
		{
			// The int overload of Random.Range excludes the upper bound, so idx is always a valid
			// index into counterUnits.
			int idx = Random.Range(0, counterUnits.Count);
			BattleUnit attackUnit = counterUnits[idx];
			bool guard = 0 < LegendiaManager.GetEffects(Legendia.Effect.GUARD_SHUFFLE_DAMAGE, null).Count;
			if (guard)
			{
				BattleManager.UIControl.CreatePopupText(attackUnit.transform, Vector3.zero, "シャッフルダメージガード！", Color.white, 0f, 0.75f, 0.8f, 0f, BattleUiControl.PopupTextType.Effect);
			}
			else
			{
				BattleActionEvent actionEvent = counterUnits[idx].CreateActionBattleEvent(BattleActionEvent.ActionEventSkillType.DeckDamage, 90011, -1, 0, Weapon.Attribute.NONE, false, null, null);
				NestEvent(actionEvent);
				while (!actionEvent.IsLoopEnd())
				{
					yield return 0;
				}
			}
		}
		yield return 0;
	}

	public override int EventPriority()
	{
		return 300;
	}
}
}

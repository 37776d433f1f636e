/*
 * Applies unlocked legend memory bonuses and shows each one to the player in turn. The init
 * callback fills the list only in deck battles, with every legend whose release conditions are
 * met; otherwise the list stays empty and the loop does nothing. For each legend, the loop raises
 * deck HP and each player unit's HP, then opens the memory panel and waits for it to finish. It
 * then waits again for the player to click it closed before moving on. Card dealing is disabled
 * for the whole sequence and re-enabled at the end.
 */
using System.Collections.Generic;

namespace Sentai
{
public class BattleLegendMemoryEvent : BattleEvent
{
	private List<Legendia> legendias = new List<Legendia>();

	public BattleLegendMemoryEvent(bool isInitEvent = false)
	{
		initCallback = delegate
		{
			if (BattleStageManager.IsDeckBattle())
			{
				legendias = LegendiaManager.GetLegendia().FindAll((Legendia x) => x.CheckReleaseConditions());
			}
			return false;
		};
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		HandsUi.EnableDealCard(false, "legendMemory");
		int max = legendias.Count;
		int i = 0;
		bool wait;
		while (i < max)
		{
			List<MLegendiaEffect> effects = legendias[i].GetEffects(Legendia.Effect.DECK_HP_UP, null);
			int effectMax = effects.Count;
			for (int j = 0; j < effectMax; j++)
			{
				// effectArg1 is a multiplier of which only the excess over 1 is added. For
				// example, with a base max HP of 1000 and an arg of "1.5", the heal is (int)(1000
				// × 0.5) = 500. An arg that is not a number makes float.Parse throw.
				int add = (int)((float)BattleManager.DeckBaseMaxHp * (float.Parse(effects[j].effectArg1) - 1f));
				BattleManager.SetHealDeckHp(add);
			}
			List<BattleUnit> units = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
			int unitMax = units.Count;
			for (int j = 0; j < unitMax; j++)
			{
				// HP_UP effects are looked up against each unit's card, so every unit can receive
				// a different bonus from the same legend.
				effects = legendias[i].GetEffects(Legendia.Effect.HP_UP, units[j].card);
				effectMax = effects.Count;
				for (int k = 0; k < effectMax; k++)
				{
					int add2 = (int)((float)units[j].GetMaxHp() * (float.Parse(effects[k].effectArg1) - 1f));
					units[j].SetHeal(add2);
				}
			}
			wait = true;
			BattleManager.UIControl.legendMemoryUi.Init(legendias[i], null, delegate
			{
				wait = false;
			});
			BattleManager.UIControl.legendMemoryUi.Init(legendias[i], null, delegate
			{
				wait = false;
			});
			BattleManager.UIControl.legendiaIconListUi.Init();
			while (wait)
			{
				yield return 0;
			}
			// This second wait depends on the click-close callback, which also re-enables the menu
			// button before the next legend is shown.
			wait = true;
			BattleManager.UIControl.legendMemoryUi.SetClickClose(delegate
			{
				wait = false;
				BattleManager.UIControl.SetEnableMenuButton(true);
			});
			while (wait)
			{
				yield return 0;
			}
			i++;
		}
		HandsUi.EnableDealCard(true, "legendMemory");
		yield return 0;
	}

	public override int EventPriority()
	{
		return 1000;
	}
}
}

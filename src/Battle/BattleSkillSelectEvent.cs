/*
 * Lets the player choose one of the main unit's four battle skills and a target, then uses the
 * chosen skill. The unit pulses with a gray flash while the selection UI is open. Target mode
 * starts with the bsid1 skill's target type, and the UI callback updates it each time an index is
 * picked. The loop waits until a target unit is set or auto mode is on. It then takes the index
 * from the unit's own choice in auto mode or from the UI, turns target mode off and calls
 * UseBattleSkill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleSkillSelectEvent : BattleEvent
{
	public BattleSkillSelectEvent(BattleUnit unit, System.Func<BattleEvent, bool> callback = null)
	{
		units.Add(unit);
		if (callback != null)
		{
			initCallback += callback;
		}
	}

	protected override System.Collections.IEnumerator EventLoopOverride()
	{
		List<BattleUnit> playerUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
		List<BattleCard> cards = playerUnits.ConvertAll((BattleUnit x) => x.battleCard);
		Gradient flashGradient = new Gradient();
		// The colors go from black to gray at the midpoint and back to black, at full alpha,
		// giving one pulse.
		flashGradient.SetKeys(new GradientColorKey[4]
		{
			new GradientColorKey(Color.black, 0f),
			new GradientColorKey(Color.black, 0f),
			new GradientColorKey(Color.gray, 0.5f),
			new GradientColorKey(Color.black, 1f)
		}, new GradientAlphaKey[1]
		{
			new GradientAlphaKey(1f, 0f)
		});
		ColorBlender.ColorEffectGradient flash = new ColorBlender.ColorEffectGradient(1f, flashGradient, true, ColorBlender.BlendType.Add);
		mainUnit.modelAccessor.emission.AddColorEffect(flash);
		int selectIdx = 0;
		MSkill skill = MasterDataSkill.GetSKillData(mainUnit.card.mCard.bsid1);
		int targetType = skill.target;
		BattleManager.SetSelectTargetMode(true, (Skill.TargetType)targetType);
		int[] skillId = new int[4]
		{
			mainUnit.card.mCard.bsid1,
			mainUnit.card.mCard.bsid2,
			mainUnit.card.mCard.bsid3,
			mainUnit.card.mCard.bsid4
		};
		int[] chargeTime = new int[4]
		{
			mainUnit.GetBattleSkillChargeTime(0),
			mainUnit.GetBattleSkillChargeTime(1),
			mainUnit.GetBattleSkillChargeTime(2),
			mainUnit.GetBattleSkillChargeTime(3)
		};
		BattleManager.UIControl.skillSelectUi.Init(skillId, chargeTime, delegate(int x)
		{
			switch (x)
			{
			case 0:
				skill = MasterDataSkill.GetSKillData(mainUnit.card.mCard.bsid1);
				break;
			case 1:
				skill = MasterDataSkill.GetSKillData(mainUnit.card.mCard.bsid2);
				break;
			case 2:
				skill = MasterDataSkill.GetSKillData(mainUnit.card.mCard.bsid3);
				break;
			case 3:
				skill = MasterDataSkill.GetSKillData(mainUnit.card.mCard.bsid4);
				break;
			default:
				skill = null;
				break;
			}
			if (skill != null)
			{
				targetType = skill.target;
				int num = mainUnit.GetBattleSkillChargeTime(x);
				// Target selection is enabled only when the picked skill's charge time is zero or
				// below, so a charging skill can be browsed but not aimed.
				BattleManager.SetSelectTargetMode(num <= 0, (Skill.TargetType)targetType);
			}
		});
		while (BattleManager.TargetUnit == null && !BattleManager.IsSelectBattleAutoMode)
		{
			yield return 0;
		}
		BattleManager.UIControl.skillSelectUi.Close();
		mainUnit.modelAccessor.emission.RemoveColorEffect(flash);
		if (BattleManager.IsSelectBattleAutoMode)
		{
			selectIdx = mainUnit.SelectBattleSkill();
		}
		else
		{
			selectIdx = BattleManager.UIControl.skillSelectUi.selectIndex;
		}
		BattleManager.SetSelectTargetMode(false, Skill.TargetType.ENEMY);
		mainUnit.UseBattleSkill(selectIdx, null, false);
		yield return 0;
	}

	public override int EventPriority()
	{
		return 100;
	}
}
}

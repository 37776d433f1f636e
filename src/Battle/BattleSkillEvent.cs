/*
 * Runs a unit's battle skill as staged sub-actions: the NanoriAction step, then camera direction
 * together with the skill action, then counters and the result. After that come the return or
 * wait, the event end and the robot-down step. Each stage waits until all of its sub-actions
 * finish before the next starts. Cancelling resets the event, ends the loop and returns
 * isEndResult.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleSkillEvent : BattleActionEvent
{
	public BattleSkillEvent(long chid, bool isCounter, System.Func<BattleEvent, bool> callback = null)
		: base(ActionEventSkillType.BattleSkill, chid, isCounter, callback)
	{
	}

	public override bool EventCancel()
	{
		ResetEvent(false);
		loopEnd = true;
		return isEndResult;
	}

	protected override System.Collections.IEnumerator BaseAction()
	{
		EventParam eventParam = eventParams[0];
		isCancel = eventParam.eventType != ActionEventType.SceneAnimation;
		bool isSpSkill = false;
		if (eventParam.skill != null)
		{
			// A skill counts as special when its id equals the card's bsid4 slot.
			isSpSkill = eventParam.skill.skillId == mainUnit.card.mCard.bsid4;
		}
		AddSubAction(NanoriAction(eventParam, isSpSkill));
		while (isActiveSubActions)
		{
			yield return null;
		}
		AddSubAction(DirectionCamera(eventParam, !isSimpleAction));
		AddSubAction(ActionFromEventType(eventParam, isSimpleAction));
		while (isActiveSubActions)
		{
			yield return null;
		}
		List<BattleUnit> unitList = eventParam.hitTargetUnits;
		int unitMax = unitList.Count;
		for (int i = 0; i < unitMax; i++)
		{
			// A hit unit on the other side counters if it has a COUNTER buff, or if it is a player
			// with a COUNTER legend effect. Counters fire only from a non-counter BattleSkill, so
			// a counter never triggers another counter.
			if (unitList[i].type != mainUnit.type)
			{
				bool counter = false;
				counter |= unitList[i].GetBuff(Buff.BuffType.COUNTER) != null;
				counter |= LegendiaManager.GetEffects(Legendia.Effect.COUNTER, unitList[i].card).Count > 0 && unitList[i].type == BattleUnit.UnitType.Player;
				if (counter && !isCounter && skillType == ActionEventSkillType.BattleSkill)
				{
					unitList[i].UseBattleSkill(0, mainUnit, true);
				}
			}
		}
		EventResult(eventParam);
		// Approach skills jump the main unit back to its base position. Other event types wait 1
		// s, or 0.6 s for simple actions.
		if (eventParam.eventType == ActionEventType.Approach)
		{
			BattleUnit unit = eventParam.mainUnit;
			System.Collections.IEnumerator returnAction = JumpMove(eventParam, unit.transform.position, unit.basePosition, isSimpleAction);
			while (returnAction.MoveNext())
			{
				yield return 0;
			}
		}
		else
		{
			BattleEvent.EventTimer timer = CreateTimer((!isSimpleAction) ? 1f : 0.6f, 1f);
			while (!timer.isEnd)
			{
				yield return 0;
			}
		}
		EventEnd();
		mainUnit.UnitActionEnd();
		AddSubAction(RobotDownAction());
		while (isActiveSubActions)
		{
			yield return null;
		}
		BattleManager.UIControl.baseSkillNameBoxUi.HideBaseskillBox();
		ResetEvent(false);
	}
}
}

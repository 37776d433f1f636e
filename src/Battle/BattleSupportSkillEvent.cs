/*
 * Runs a support skill as ordered sub-action stages: support entry, the NanoriAction step, camera
 * direction with the skill action, draw-card selection, the result, return or entry, event end and
 * robot down. Each stage waits for the previous one to finish. Afterwards a draw skill ends the
 * card action. In a deck battle where CheckCorrectMember holds, this event is then replaced by a
 * BattleCorrectMemberEvent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class BattleSupportSkillEvent : BattleActionEvent
{
	public BattleSupportSkillEvent(long chid, bool isCounter, System.Func<BattleEvent, bool> callback = null)
		: base(ActionEventSkillType.SupportSkill, chid, isCounter, callback)
	{
	}

	protected override System.Collections.IEnumerator BaseAction()
	{
		EventParam eventParam = eventParams[0];
		AddSubAction(SupportEntryAction(eventParam, 0f, 0f));
		while (isActiveSubActions)
		{
			yield return null;
		}
		AddSubAction(NanoriAction(eventParam, true));
		while (isActiveSubActions)
		{
			yield return null;
		}
		AddSubAction(DirectionCamera(eventParam, true));
		AddSubAction(ActionFromEventType(eventParam, false));
		while (isActiveSubActions)
		{
			yield return null;
		}
		AddSubAction(DrawCardSelect(eventParam));
		while (isActiveSubActions)
		{
			yield return null;
		}
		EventResult(eventParams[0]);
		AddSubAction(ReturnOrEntryAction());
		while (isActiveSubActions)
		{
			yield return null;
		}
		EventEnd();
		AddSubAction(RobotDownAction());
		while (isActiveSubActions)
		{
			yield return null;
		}
		ResetEvent(false);
		if (isDrawSkill)
		{
			BattleCardManager.EndCardAction(false);
		}
		if (BattleComboManager.CheckCorrectMember() && BattleStageManager.IsDeckBattle())
		{
			BattleManager.ChangeBattleEvent(this, new BattleCorrectMemberEvent());
		}
	}
}
}

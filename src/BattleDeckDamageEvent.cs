/*
 * Runs a deck damage action from eventParams[0] only. The action plays, its result is applied once
 * it has finished, and then EventEnd, the robot-down sub-action and a final ResetEvent follow in
 * that order.
 */
namespace Sentai
{
    public class BattleDeckDamageEvent : BattleActionEvent
    {
        public BattleDeckDamageEvent(long chid, bool isCounter, System.Func<BattleEvent, bool> callback = null) : base(BattleActionEvent.ActionEventSkillType.DeckDamage, chid, isCounter, callback)
        {
        }

        protected override System.Collections.IEnumerator BaseAction()
        {
            BattleActionEvent.EventParam eventParam = eventParams[0];
            AddSubAction(ActionFromEventType(eventParam, false));
            while (isActiveSubActions)
            {
                yield return null;
            }
            EventResult(eventParam);
            EventEnd();
            AddSubAction(RobotDownAction());
            while (isActiveSubActions)
            {
                yield return null;
            }
            ResetEvent(false);
        }
    }
}

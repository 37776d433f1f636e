/*
 * Runs a single combo special attack from eventParams[0] only, so any further entries are ignored.
 * The action plays, its result is applied after it finishes, and then EventEnd and robot-down
 * handling run. On the second tutorial stage, while its flag is unset, a tutorial padded by 1 s
 * waits follows before the event resets.
 */
using System.Collections.Generic;

namespace Sentai
{
    public class BattleComboSpecialEvent : BattleActionEvent
    {
        public BattleComboSpecialEvent(long chid, bool isCounter, System.Func<BattleEvent, bool> callback = null)
            : base(BattleActionEvent.ActionEventSkillType.ComboSpecial, chid, isCounter, callback)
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
            // The result is applied only after the attack sub-action has ended, and EventEnd comes
            // before the robot-down sub-action.
            EventResult(eventParam);
            EventEnd();
            AddSubAction(RobotDownAction());
            while (isActiveSubActions)
            {
                yield return null;
            }
            if ((BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2VComboEnd))
            {
                yield return new UnityEngine.WaitForSeconds(1f);
                BattleTutorialEvent tutorial = BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2VComboEnd, null, true);
                while ((tutorial != null) && !tutorial.IsLoopEnd())
                {
                    yield return 0;
                }
                yield return new UnityEngine.WaitForSeconds(1f);
            }
            ResetEvent(false);
        }
    }
}

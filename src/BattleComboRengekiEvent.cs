/*
 * Plays a chained combo attack. Every queued entry except the last runs as a leading attack, each
 * started 0.5 s after the previous one. Those attackers then make a second, result-free pass
 * toward points 5 units along z from their base positions, and the last entry alone applies its
 * result as the finisher. The camera style depends on whether more than half of the entries use
 * long-range weapons. Each phase waits on isActiveSubActions, so it starts only after the previous
 * phase's coroutines have all finished, and player base positions are recomputed and reapplied at
 * the end.
 */
using System.Collections.Generic;

namespace Sentai
{
    public class BattleComboRengekiEvent : BattleActionEvent
    {
        public BattleComboRengekiEvent(long chid, bool isCounter, System.Func<BattleEvent, bool> callback = null)
            : base(BattleActionEvent.ActionEventSkillType.ComboRengeki, chid, isCounter, callback)
        {
        }

        protected override System.Collections.IEnumerator BaseAction()
        {
            int i;
            int longCnt = 0;
            // This is called with true here and with false near the end of the event, and each
            // unit's base position is reapplied after both calls.
            BattleManager.UpdateBasePosition(BattleUnit.UnitType.Player, true);
            int max = eventParams.Count;
            for (i = 0; i < max; i++)
            {
                // Counts long-range attackers to pick the camera style, and reapplies each
                // attacker's base position so the approaches start from the updated layout.
                if (Weapon.getRange(eventParams[i].attribute) == Weapon.Range.LONG)
                {
                    longCnt++;
                }
                eventParams[i].mainUnit.ResetBasePosition();
            }
            // Integer division sets the threshold: with 5 entries Count/2 is 2, so 3 long-range
            // attackers pick the long-range camera, while with 4 entries exactly 2 long-range
            // attackers is not enough and the short-range camera plays.
            bool isLongRangeDirection = longCnt > (eventParams.Count / 2);
            if (!isLongRangeDirection)
            {
                // The last argument grows by 0.5 per entry, for example 2.0 for a four-entry
                // combo.
                subActions.Add(BattleEventCamera.CameraAnimation(BattleEventCamera.CA_RENGEKI_SHORT_START, mainUnit, null, ((float) eventParams.Count) * 0.5f));
            }
            int j = 0;
            EventTimer eventTimer;
            // The last entry is left out here because it is held back as the finisher; the 0.5 s
            // timer below staggers the attacks so they overlap instead of running one after
            // another.
            while (j < (eventParams.Count - 1))
            {
                BattleActionEvent.EventParam eventParam = eventParams[j];
                System.Collections.IEnumerator action = null;
                switch (eventParam.eventType)
                {
                    case BattleActionEvent.ActionEventType.Approach:
                        // The leading hits move toward the target's current transform and apply
                        // their results (ActionResultType.Result) during this first pass.
                        action = ApproachAction(eventParam, eventParam.target.targetTransform.position, 0f, 0f, false, BattleActionEvent.ActionResultType.Result);
                        break;

                    case BattleActionEvent.ActionEventType.Fixed:
                        action = FixedAction(eventParam, 0f, false, BattleActionEvent.ActionResultType.Result);
                        break;

                    default:
                        action = FixedAction(eventParam, 0f, false, BattleActionEvent.ActionResultType.Result);
                        break;
                }
                AddSubAction(action);
                // For long-range combos the camera follows this attacker; for an approaching
                // attacker it is then switched to a fixed camera at that same position and
                // rotation, so it holds still while the unit moves.
                if (isLongRangeDirection)
                {
                    BattleManager.CameraControl.SetFollowCamera(eventParam.mainUnit.targetTransform, BattleEventCamera.CA_POS_RENGEKI_LONG_00, BattleEventCamera.CA_ROT_RENGEKI_LONG_00);
                    if (eventParam.eventType == BattleActionEvent.ActionEventType.Approach)
                    {
                        UnityEngine.Camera camera = BattleManager.CameraControl.GetCamera();
                        UnityEngine.Vector3 position = camera.transform.position;
                        UnityEngine.Quaternion rotation = camera.transform.rotation;
                        BattleManager.CameraControl.SetFixedCamera();
                        BattleManager.CameraControl.SetFixedCameraTransform(position, rotation);
                    }
                }
                // The timer is advanced by the base EventLoop with world delta time, so this 0.5 s
                // stagger follows BattleTimeControl speed.
                eventTimer = CreateTimer(0.5f, 1f);
                while (!eventTimer.isEnd)
                {
                    yield return 0;
                }
                j++;
            }
            // All staggered attacks must finish before the finishing camera is queued.
            while (isActiveSubActions)
            {
                yield return null;
            }
            if (isLongRangeDirection)
            {
                subActions.Add(BattleEventCamera.CameraAnimation(BattleEventCamera.CA_RENGEKI_LONG_FINISH, mainUnit, null, 0.5f));
            }
            else
            {
                subActions.Add(BattleEventCamera.CameraAnimation(BattleEventCamera.CA_RENGEKI_SHORT_FINISH, mainUnit, null, 1f));
            }
            // The last entry is the finisher; its hit targets react and its result is applied
            // after the second pass.
            BattleActionEvent.EventParam lastEventParam = eventParams[eventParams.Count - 1];
            i = 0;
            // The second pass covers the same leading entries with ActionResultType.None instead
            // of Result, and Fixed entries get 0.6 where the first pass used 0.
            while (i < (eventParams.Count - 1))
            {
                BattleActionEvent.EventParam eventParam = eventParams[i];
                eventParam.mainUnit.ResetBasePosition();
                UnityEngine.Vector3 approachPosition = eventParam.mainUnit.basePosition + new UnityEngine.Vector3(0f, 0f, 5f);
                System.Collections.IEnumerator action = null;
                switch (eventParam.eventType)
                {
                    case BattleActionEvent.ActionEventType.Approach:
                        action = ApproachAction(eventParam, approachPosition, 0f, 0f, false, BattleActionEvent.ActionResultType.None);
                        break;

                    case BattleActionEvent.ActionEventType.Fixed:
                        action = FixedAction(eventParam, 0.6f, false, BattleActionEvent.ActionResultType.None);
                        break;

                    default:
                        action = FixedAction(eventParam, 0f, false, BattleActionEvent.ActionResultType.None);
                        break;
                }
                // No timer separates these additions, so all second-pass actions start in the same
                // frame instead of staggered.
                subActions.Add(action);
                i++;
            }
            while (isActiveSubActions)
            {
                yield return null;
            }
            // Only targets of a different unit type react. Non-robot targets turn toward the
            // attacker and play the death animation, while robots get only the effect.
            max = lastEventParam.hitTargetUnits.Count;
            for (i = 0; i < max; i++)
            {
                if (lastEventParam.hitTargetUnits[i].type != mainUnit.type)
                {
                    if (!lastEventParam.hitTargetUnits[i].isRobot)
                    {
                        lastEventParam.hitTargetUnits[i].transform.LookAt(mainUnit.transform);
                        lastEventParam.hitTargetUnits[i].modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Dead), 0f);
                    }
                    EffectManager.CreateEffect(Effect.eff_firewall, lastEventParam.hitTargetUnits[i].targetTransform.position, UnityEngine.Quaternion.identity);
                }
            }
            BattleManager.CameraControl.shake.Shake(0.1f, 0.0025f, 0f);
            // The finisher's result is applied once, after the hit visuals, and is followed by a 1
            // s hold before EventEnd.
            EventResult(lastEventParam);
            eventTimer = CreateTimer(1f, 1f);
            while (!eventTimer.isEnd)
            {
                yield return 0;
            }
            EventEnd();
            AddSubAction(RobotDownAction());
            while (isActiveSubActions)
            {
                yield return null;
            }
            // At most one tutorial plays per combo. The first flag is checked first and the second
            // only if the first is already set. Each tutorial is padded by 1 s before and after,
            // and the wait continues at once if SetTutorial returns null.
            if ((BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageVComboEnd))
            {
                yield return new UnityEngine.WaitForSeconds(1f);
                BattleTutorialEvent tutorial = BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageVComboEnd, null, true);
                while ((tutorial != null) && !tutorial.IsLoopEnd())
                {
                    yield return 0;
                }
                yield return new UnityEngine.WaitForSeconds(1f);
            }
            else if ((BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2VComboEnd))
            {
                yield return new UnityEngine.WaitForSeconds(1f);
                BattleTutorialEvent tutorial = BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2VComboEnd, null, true);
                while ((tutorial != null) && !tutorial.IsLoopEnd())
                {
                    yield return 0;
                }
                yield return new UnityEngine.WaitForSeconds(1f);
            }
            // Resets the event, then restores normal player base positions by repeating the update
            // with false and reapplying each unit's position.
            ResetEvent(false);
            BattleManager.UpdateBasePosition(BattleUnit.UnitType.Player, false);
            List<BattleUnit> playerUnits = BattleManager.GetBattleUnits(BattleUnit.UnitType.Player);
            max = playerUnits.Count;
            for (i = 0; i < max; i++)
            {
                playerUnits[i].ResetBasePosition();
            }
        }
    }
}

/*
 * Runs one link of a chain attack. Each constructed event registers with the chain manager, and an
 * earlier event that still accepts links can absorb a newer one through EventConnection, adding
 * its count to the newcomer's. BaseAction plays the entry and pose, then holds a hand-over window.
 * If a link arrives, this event passes its units' params to the next event and resets. An event
 * that is not linked applies the Legendia bonuses, staggers every member's attack, resolves the
 * result, then restores UI, camera and tutorial state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sentai {

  public class BattleChainAttackEvent : BattleActionEvent {

    /// <summary>
    /// Static, so it is shared by every chain event. Each construction lowers it by one, and
    /// BaseAction stalls while it stays above zero.
    /// </summary>
    public static int tutorialChainNum = 0;

    /// <summary>
    /// Set once a later event is linked. It blocks further links and makes BaseAction hand over
    /// instead of attacking.
    /// </summary>
    protected bool isNextChain = false;
    protected Character.Color chainColor;
    protected int chainSentaiId;
    private BattleChainAttackEvent nextChainEvent;
    /// <summary>
    /// Starts at 1 and grows by the absorbing event's count on linking. A chain of 2 absorbing a
    /// fresh event gives the newcomer 3.
    /// </summary>
    public int chainCount { get; protected set; }
    /// <summary>
    /// Params inherited from earlier links. Init merges them into eventParams.
    /// </summary>
    protected List<EventParam> chainEventParams = new List<EventParam>();

    /// <summary>
    /// True while this event may accept a link. It is cleared when the hand-over window closes.
    /// </summary>
    protected bool isChainReceive = true;
    /// <summary>
    /// Each toggle enables one matching rule in IsChainSuccess. With both off, no character
    /// matches.
    /// </summary>
    protected bool isEnableChainColor = true;
    protected bool isEnableChainSentaiId = true;

    public BattleChainAttackEvent(long chid, bool isCounter, System.Func<BattleEvent, bool> callback = null)
      : base(BattleActionEvent.ActionEventSkillType.ChainAttack, chid, isCounter, callback) {
      chainCount = 1;

      MCharacter character = MasterDataCharacter.GetCharacterData(chid);
      chainSentaiId = character.sid;
      chainColor = (Character.Color)character.color;
      BattleChainManager.StartChain(this);
      // Floored at zero: 1 becomes 0, and 0 stays 0.
      tutorialChainNum = Mathf.Max(tutorialChainNum - 1, 0);
    }

    /// <summary>
    /// Appends inherited params before base initialisation so the base sees every linked unit. The
    /// list is emptied so a repeated Init cannot add them twice. The first param's skill becomes
    /// the chain skill for the current count.
    /// </summary>
    protected override void Init() {
      eventParams.AddRange(chainEventParams);
      chainEventParams.Clear();
      if (0 < eventParams.Count) {
        eventParams[0].skill = MasterDataSkill.GetSKillData(BattleChainManager.GetChainSkillId(chainCount));
      }
      base.Init();
    }

    /// <summary>
    /// Requires the count to be below the chain cap, no link yet, and the receive flag to be set.
    /// </summary>
    public bool IsChainConnection(long chid) {
      if (chainCount < BattleChainManager.MAX_CHAIN && !isNextChain && isChainReceive) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Adds a match test on top of IsChainConnection. The incoming character must share this
    /// chain's sentai id or its color, and each test counts only when its toggle is on. For
    /// example, a chain of color 2 accepts a color-2 character from another sentai if color
    /// matching is enabled.
    /// </summary>
    public bool IsChainSuccess(long chid) {
      if (!IsChainConnection(chid)) {
        return false;
      }
      MCharacter character = MasterDataCharacter.GetCharacterData(chid);

      if (!isEnableChainSentaiId && !isEnableChainColor) {
        return false;
      }
      if (isEnableChainSentaiId && chainSentaiId == character.sid) {
        return true;
      }
      if (isEnableChainColor && (int)chainColor == character.color) {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Only another chain attack event can link. On success this event marks itself linked, keeps
    /// the newcomer and adds its own count to the newcomer's.
    /// </summary>
    public override bool EventConnection(BattleEvent connectEvent) {
      BattleChainAttackEvent chainEvent = connectEvent as BattleChainAttackEvent;
      if (chainEvent == null) {
        return false;
      }
      if (IsChainConnection(chainEvent.chid) && chainEvent.skillType == ActionEventSkillType.ChainAttack) {
        isNextChain = true;
        nextChainEvent = chainEvent;
        nextChainEvent.chainCount = nextChainEvent.chainCount + chainCount;
        return true;
      }
      return false;
    }

    protected override IEnumerator BaseAction() {
      isChainReceive = true;
      int charaCnt = eventParams.Count;
      EventParam eventParam = eventParams[0];
      // The entry offset shrinks as the chain grows: count 1 gives 2, and count 3 gives 0.
      float positionOffsetX = 3 - chainCount;
      AddSubAction(SupportEntryAction(eventParam, positionOffsetX, 1));

      EventTimer timer;
      // From the second link on, a half-second pause precedes the chain text, emblem and zoom. At
      // exactly two links, the first member's emblem is shown too and the menu button is disabled.
      if (2 <= chainCount) {
        timer = CreateTimer(0.5f, 1f);
        while (!timer.isEnd) {
          yield return 0;
        }

        // Reads units[1], so this branch relies on at least two units being present.
        bool isColorCombo = mainUnit.card.mCharacter.color == units[1].card.mCharacter.color;
        BattleManager.UIControl.chainReactionTextUi.PlayAttackChainAnimation(chainCount, isColorCombo);
        BattleManager.UIControl.chainReactionTextUi.PlayAttackChainEmblemAnimation(chainCount, eventParams[0].mainUnit.card.mCard);
        if (chainCount == 2) {
          BattleManager.UIControl.chainReactionTextUi.PlayAttackChainEmblemAnimation(1, eventParams[1].mainUnit.card.mCard);
          BattleManager.UIControl.SetEnableMenuButton(false);
        }
        // Indexed by count minus one, so the zoom preset array needs an entry for every count this
        // branch can reach.
        AddSubAction(BattleEventCamera.CameraAnimation(BattleEventCamera.CA_CHAIN_ZOOM[chainCount - 1], mainUnit, null, 0.2f));

        if (!BattleManager.IsSentaiChange) {
          BattleManager.UIControl.SetDisplayGaugeUi(false);
        }
      }

      // Waits for the entry action and camera zoom to finish before the pose.
      while (isActiveSubActions) {
        yield return null;
      }

      // At most one tutorial step starts here: the first branch whose prerequisite flag is set and
      // whose next flag is missing.
      if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) {
        if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageFirstDamage_1) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo2)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageCombo2);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo4) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo5)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageCombo5);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Start) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2SentaiChange2)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2SentaiChange2);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo2)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Combo2);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo3) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo4)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Combo4);
        }
      } else if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2) {
        if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageStart_2) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo2)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo2);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo3) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo4)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo4);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo5) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo6)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo6);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo6) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo7)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo7);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo9) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo10)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo10);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo10) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo11)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo11);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo11) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo12)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo12);
        }
      }

      AtomSoundManager.PlaySe(SeCue.battle_pose);
      bool isReverse = true;
      eventParam.mainUnit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Nanori), 0f);
      string serif = Serif.getSerif(eventParam.mainUnit.card.mCard.chid, Serif.Type.ENTRY);
      // The float range includes 1, so the condition fails only on an exact 1 draw. The card name
      // therefore nearly always replaces the entry line.
      if (serif.Equals(string.Empty) || UnityEngine.Random.Range(0f, 1f) < 1f) {
        var name = eventParam.mainUnit.card.mCard.name;
        // Trims from the first half- or full-width opening parenthesis, but only if it is not the
        // first character. "Red (Form)" becomes "Red ", and the line reads "Red !".
        if(name.IndexOf("(") > 0)
        name = name.Remove(name.IndexOf("("));
        else if (name.IndexOf("（") > 0)
        name = name.Remove(name.IndexOf("（"));

        serif = name + "!";
      }
      BattleManager.UIControl.CreateSerifText(eventParam.mainUnit.targetTransform, new Vector3(isReverse ? 0.5f : -0.5f, 1.5f, 0f), serif, new Color(0.50f, 0.96f, 1.00f), 0f, 1f, 1f, 0f, isReverse);

      MCharacter character = eventParam.mainUnit.card.mCharacter;
      // A field-master sentai heals 3% of max deck HP, truncated by the int cast. With a max of
      // 2000, that heals 60.
      if (BattleManager.FieldMasterSentai.sid == character.sid) {
        BattleManager.SetHealDeckHp((int)(0.03f * BattleManager.DeckMaxHp));
      }

      // In change mode, each buff entry gives a buff type (arg1) and turn count (arg2). The unit
      // gauge is created first if missing, so the buff has a gauge to show on.
      if (BattleComboManager.isChangeMode) {
        List<MLegendiaEffect> lEffects = LegendiaManager.GetEffects(Legendia.Effect.SENTAICHANGE_BUFF, eventParam.mainUnit.card);
        if (lEffects != null) {
          int union_max = lEffects.Count;
          for (int i = 0; i < union_max; i++) {
            Buff.BuffType buffType = (Buff.BuffType)int.Parse(lEffects[i].effectArg1);
            int turn = int.Parse(lEffects[i].effectArg2);

            if (eventParam.mainUnit.unitGauge == null) {
              BattleManager.UIControl.SetUnitGauge(eventParam.mainUnit);
              eventParam.mainUnit.unitGauge.Init();
            }
            eventParam.mainUnit.SetBuff(eventParam.mainUnit, buffType, turn);
          }
        }
        // Each recovery entry heals arg1 percent of max deck HP. An entry of 5 with a max of 2000
        // heals 100.
        lEffects = LegendiaManager.GetEffects(Legendia.Effect.SENTAICHANGE_DECK_RECOVERY, eventParam.mainUnit.card);
        if (lEffects != null) {
          int union_max = lEffects.Count;
          for (int i = 0; i < union_max; i++) {
            int val = int.Parse(lEffects[i].effectArg1);
            BattleManager.SetHealDeckHp((int)(0.01f * val * BattleManager.DeckMaxHp));
          }
        }

        BattleManager.UIControl.SetDisplayGaugeUi(true);
      }

      // Enemy gauges are hidden during the pose and re-shown after the chain ends. Every enemy
      // unit must therefore already have a gauge.
      List<BattleUnit> enemyList = BattleManager.GetEnemyBattleUnits(BattleUnit.UnitType.Player);
      for (int i = 0; i < enemyList.Count; ++i) {
        enemyList[i].unitGauge.gameObject.SetActive(false);
      }
      List<BattleActionEvent.EventParam> entryUnitParams = new List<EventParam>();
      bool isApparance = false;
      int size = eventParams.Count;
      // Collects params whose unit is a support unit of a fielded sentai while the player side
      // still has room. Those units get a gauge if they lack one.
      for (int i = 0; i < size; i++) {
        BattleUnit unit = eventParams[i].mainUnit;
        if (BattleManager.GetSupportUnits().Contains(unit) && BattleManager.CheckFieldSentai(unit.battleCard) && !BattleManager.IsMaxUnits(BattleUnit.UnitType.Player)) {
          entryUnitParams.Add(eventParams[i]);
          isApparance = true;
        }
      }

      if (isApparance) {
        int entryUnitSize = entryUnitParams.Count;
        for (int i = 0; i < entryUnitSize; i++) {
          BattleUnit unit = entryUnitParams[i].mainUnit;
          if (unit.unitGauge == null) {
            BattleManager.UIControl.SetUnitGauge(unit);
          }
        }
      }

      // The hand-over window ends after 1.5 seconds or as soon as a link arrives. The tutorial
      // counter can then hold it open further.
      timer = CreateTimer(1.5f, 1f);
      while (!timer.isEnd && !isNextChain) {
        yield return 0;
      }
      while (0 < tutorialChainNum) {
        yield return 0;
      }

      // When linked, copies each non-null param's unit and weapon motion into the next event and
      // resets. This event's attack never plays, and the next event's Init merges the copies.
      if (isNextChain) {
        if (eventParams != null) {
          var max = eventParams.Count;
          for (int i = 0; i < max; ++i) {
            if (eventParams[i] == null) {
              continue;
            }

            nextChainEvent.chainEventParams.Add(new EventParam(eventParams[i].mainUnit, eventParams[i].weaponMotion));
          }
        }
        ResetEvent(true);
        yield break;
      }
      // From here on, no later event can link to this one.
      isChainReceive = false;

      // The legend memory event runs nested, and this chain waits for it to finish.
      var legendMemoryEvent = new BattleLegendMemoryEvent(false);
      NestEvent(legendMemoryEvent);
      while (!legendMemoryEvent.IsLoopEnd()) {
        yield return 0;
      }

      GadgetUi.ComboChargeButtonEnable();

      {
        // Three Legendia bonuses are each summed over their entries, skipping nulls. They give
        // combo points added to the chain's own points, soul cost, and a deck heal percent.
        // Deck-recovery entries of 5 and 10 with a max of 2000 heal 300.
        List<MLegendiaEffect> lEffects = LegendiaManager.GetEffects(Legendia.Effect.COMBO_POINT_UP_CHAIN, (UserCardDto)null);
        int add = 0;
        if (lEffects != null) {
          var max = lEffects.Count;
          for (int i = 0; i < max; ++i) {
            if (lEffects[i] == null) {
              continue;
            }
            add += int.Parse(lEffects[i].effectArg1);
          }
        }
        BattleComboManager.AddComboPointPool(BattleChainManager.GetCurrentChainComboPoint(units) + add);

        lEffects = LegendiaManager.GetEffects(Legendia.Effect.SOUL_UP_COMBO, (UserCardDto)null);
        add = 0;
        if (lEffects != null) {
          var max = lEffects.Count;
          for (int i = 0; i < max; ++i) {
            if (lEffects[i] == null) {
              continue;
            }
            add += int.Parse(lEffects[i].effectArg1);
          }
        }
        BattleCardManager.AddCost(add, true);

        lEffects = LegendiaManager.GetEffects(Legendia.Effect.DECK_RECOVERY_COMBO, (UserCardDto)null);
        add = 0;
        if (lEffects != null) {
          var max = lEffects.Count;
          for (int i = 0; i < max; ++i) {
            if (lEffects[i] == null) {
              continue;
            }
            add += int.Parse(lEffects[i].effectArg1);
          }
        }
        BattleManager.SetHealDeckHp((int)(0.01f * add * BattleManager.DeckMaxHp));
      }

      // Only multi-link chains extend a time limit. The extension is count times the external
      // constant (default 1), so count 3 adds 3.
      if (1 < chainCount) {
        if (BattleStageManager.IsTimeLimit()) {
          BattleStageManager.AddTimeLimit(chainCount * TextManager.GetExternalConstText("COMBO_TIME_INCREASE", 1f));
        }
      }

      // A multi-unit chain plays the medal animation. A single unit runs the combo point flow
      // directly.
      if (1 < units.Count) {
        BattleManager.UIControl.PlaySentaiComboMedalAnimation(units);
      } else {
        BattleComboManager.ComboPointFlow();
      }

      isChainReceive = false;
      BattleChainManager.EndChain(isNextChain, units);
      BattleManager.UIControl.chainReactionTextUi.PlayAttackChainRemoveAnimation();
      BattleManager.UIControl.SetDisplayGaugeUi(true);
      enemyList = BattleManager.GetEnemyBattleUnits(BattleUnit.UnitType.Player);
      for (int i = 0; i < enemyList.Count; ++i) {
        enemyList[i].unitGauge.gameObject.SetActive(true);
      }
      if (2 <= chainCount) {
        // The middle unit is used: 3 units give index 1, and 4 give index 2.
        BattleUnit centerUnit = units[units.Count / 2];
        AddSubAction(BattleEventCamera.CameraAnimation(BattleEventCamera.CA_CHAIN_TARGET, centerUnit, eventParams[0].target, 1f));
        BattleRecordManager.Save<int>("CHAIN_ATTACK_COUNT", 1);
      } else {
        AddSubAction(BattleEventCamera.CameraAnimation(BattleEventCamera.CA_RETURN_DEFAULT, mainUnit, null, 1f));
      }

      // Staggers attacks so impacts land 0.2 seconds apart, with the main unit last plus an extra
      // 0.2 when the counter reaches chainCount minus 1. The loop walks from the last param to the
      // first. totalOffset becomes the largest (lead time minus offset), so every final wait is at
      // least zero. Example with two Approach params (lead 0.2): index 1 waits 0, and index 0
      // waits 0.4.
      int cnt = 0;
      float[] defaultWaitTimes = new float[eventParams.Count];
      float[] waitTimes = new float[eventParams.Count];
      float totalOffset = 0f;

      for (int i = eventParams.Count - 1; i >= 0; --i) {
        switch (eventParams[i].eventType) {
          case ActionEventType.Approach:
            defaultWaitTimes[i] = 0.2f;
            break;
          default:
          case ActionEventType.Fixed:
            defaultWaitTimes[i] = SHOT_TIME;
            break;
        }

        float waitOffset = cnt * 0.2f;
        if (cnt == chainCount - 1) {
          waitOffset += 0.2f;
        }

        if (defaultWaitTimes[i] > waitOffset && totalOffset < defaultWaitTimes[i] - waitOffset) {
          totalOffset = defaultWaitTimes[i] - waitOffset;
        }
        waitTimes[i] = waitOffset - defaultWaitTimes[i];

        ++cnt;
      }
      float centerPos = 0f;
      // Approach moves are offset by each unit's distance from the average x of all units.
      units.ForEach((x) => centerPos += x.basePosition.x);
      centerPos = centerPos / units.Count;

      float targetPos = eventParams[0].target.basePosition.x;
      for (int i = eventParams.Count - 1; i >= 0; --i) {
        bool isMainUnit = (i == 0);
        IEnumerator action = null;
        float waitTime = totalOffset + waitTimes[i];
        switch (eventParams[i].eventType) {
          case ActionEventType.Approach:
            action = ApproachAction(eventParams[i], eventParams[i].target.basePosition, waitTime, eventParams[i].mainUnit.basePosition.x - centerPos, false, ActionResultType.Effect);
            break;
          case ActionEventType.Fixed:
            action = FixedAction(eventParams[i], waitTime, false, ActionResultType.Effect);
            break;
          default:
            action = FixedAction(eventParams[i], waitTime, false, ActionResultType.Effect);
            break;
        }
        AddSubAction(action);
      }
      // Waits for every member's attack before closing the chain text and resolving the first
      // param's result.
      while (isActiveSubActions) {
        yield return null;
      }
      BattleManager.UIControl.chainReactionTextUi.FinishAttackChain();

      EventResult(eventParam);

      // A short pause that ends early if a link has arrived.
      timer = CreateTimer(0.2f, 1f);
      while (!timer.isEnd && !isNextChain) {
        yield return 0;
      }

      AddSubAction(ReturnOrEntryAction());
      while (isActiveSubActions) {
        yield return null;
      }

      // Advances the same-sentai change mode once the return or entry action is done.
      if (BattleComboManager.IsSameSentaiChange) {
        BattleComboManager.SameSetaniChangeNextMode();
      }

      // Post-attack tutorial steps follow the same first-match rule. The main-nanori branch waits
      // for its async tutorial and another half second before the V-combo step.
      if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1) {
        if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo3) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo4)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageCombo4);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageCombo6) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageMainNanori)) {
          var tutorialEvent = BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageMainNanori, isAsync: true);
          while (tutorialEvent != null && !tutorialEvent.IsLoopEnd()) {
            yield return 0;
          }
          yield return new WaitForSeconds(0.5f);
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageVCombo);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2SentaiChange2) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Combo);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo2End) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo3)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2Combo3);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2Combo4End) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStageBattle2VCombo)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStageBattle2VCombo);
        }
      } else if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2) {
        if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo2End) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo3)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo3);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo4End) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo5)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo5);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo7End) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo8)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo8);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2SentaiChange2) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo9)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2Combo9);
        } else if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2Combo12End) && !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialStage2VCombo)) {
          BattleTutorialEvent.SetTutorial(TutorialManager.TutorialType.TutorialStage2VCombo);
        }
      }
      // UI is restored and the robot-down action awaited before the reset.
      EventEnd();
      BattleManager.UIControl.SetEnableMenuButton(true);
      BattleManager.UIControl.battleTimerUi.SetEnableTimerUi(true);
      BattleManager.UIControl.killEnemyUi.SetEnableKillEnemyUi(true);
      AddSubAction(RobotDownAction());
      while (isActiveSubActions) {
        yield return null;
      }
      ResetEvent();

      // After the reset, a member-correction event replaces this one, but only in deck battles
      // where the member check passes.
      if (BattleComboManager.CheckCorrectMember() && BattleStageManager.IsDeckBattle()) {
        BattleManager.ChangeBattleEvent(this, new BattleCorrectMemberEvent());
      }
    }
  }
}

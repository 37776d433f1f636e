/*
 * Brings player cards onto the field as units. Other active units slide to their new base
 * positions, the new units are hidden and entry records are saved. Each new unit then enters 0.2 s
 * after the previous one with effects, a pose, a 3% deck heal and a spoken line. A nested legend
 * memory event runs next. Unless another entry is chained on, UI and camera are restored and, if
 * the team qualifies, the event is replaced by BattleCorrectMemberEvent.
 */
using System.Collections.Generic;

namespace Sentai
{
    public class BattleEntryEvent : BattleEvent
    {
        private const float ENTRY_TIME = 0.5f;
        private const float SERIF_TIME = 0.5f;
        private const float END_WAIT_TIME = 1f;
        private bool isCounterCheck = false;
        private bool isCameraAnimation = false;
        private bool canChain;
        private bool isNextChain = false;
        private bool isChainEntry = false;
        private List<BattleCard> cards = new List<BattleCard>();
        private List<System.Collections.IEnumerator> entryEvents = new List<System.Collections.IEnumerator>();

        /// <summary>
        /// In the single-card form, the init check at loop start trashes the card and skips the
        /// whole entry if the card's team differs from the field master team.
        /// </summary>
        public BattleEntryEvent(BattleCard card, bool isCounterCheck = false)
        {
            this.cards.Add(card);
            this.isCounterCheck = isCounterCheck;
            this.canChain = true;
            base.initCallback = delegate (BattleEvent x)
            {
                MCharacter validSentai = card.card.mCharacter;
                if (BattleManager.FieldMasterSentai.sid != validSentai.sid)
                {
                    BattleCardManager.ToTrash(card);
                    return false;
                }
                return true;
            };
        }

        /// <summary>
        /// The list form has no init check; isCameraAnimation decides whether the gauge UI is
        /// hidden and the camera reset around the entry.
        /// </summary>
        public BattleEntryEvent(List<BattleCard> cards, bool isCameraAnimation = false)
        {
            this.cards.AddRange(cards);
            this.canChain = true;
            this.isCounterCheck = false;
            this.isCameraAnimation = isCameraAnimation;
        }

        /// <summary>
        /// Accepts only a BattleEntryEvent, and only while canChain is still set, so at most one
        /// successor can chain. The successor inherits the camera and counter settings and is
        /// marked as chained, so it does not hide the gauge again. This event sets isNextChain,
        /// which makes it skip the UI and camera restore and the correct-member check.
        /// </summary>
        public override bool EventConnection(BattleEvent connectEvent)
        {
            BattleEntryEvent battleEntryEvent = connectEvent as BattleEntryEvent;
            if (battleEntryEvent == null || !this.canChain)
            {
                return false;
            }
            battleEntryEvent.isCameraAnimation = this.isCameraAnimation;
            battleEntryEvent.isCounterCheck = this.isCounterCheck;
            battleEntryEvent.isChainEntry = true;
            this.canChain = false;
            this.isNextChain = true;
            return true;
        }

        protected override System.Collections.IEnumerator EventLoopOverride()
        {
            BattleLegendMemoryEvent legendMemoryEvent = new BattleLegendMemoryEvent(false);
            int count = this.cards.Count;
            for (int i = 0; i < count; i++)
            {
                BattleUnit unit = BattleManager.AddUnit(BattleUnit.UnitType.Player, this.cards[i].card, false);
                base.units.Add(unit);
            }
            // mainUnit is units[0], the first new unit, so at least one card is required. Existing
            // active units slide to their recomputed base positions over 0.2, while new ones snap
            // into place hidden.
            List<BattleUnit> unitList = BattleManager.GetBattleUnits(base.mainUnit.type);
            int max = unitList.Count;
            for (int j = 0; j < max; j++)
            {
                if (!base.units.Contains(unitList[j]))
                {
                    if (unitList[j].gameObject.activeSelf)
                    {
                        unitList[j].MoveBasePosition(0.2f, false);
                    }
                }
                else
                {
                    unitList[j].ResetBasePosition();
                    unitList[j].modelAccessor.SetDisplay(false);
                }
            }
            count = this.cards.Count;
            for (int j = 0; j < count; j++)
            {
                MCharacter chara = this.cards[j].card.mCharacter;
                // Each card adds 1 to five record keys: total entries, and one each keyed by team
                // id, character id, color name and card id.
                BattleRecordManager.Save("UNIT_ENTRY", 1, 0);
                BattleRecordManager.Save("UNIT_ENTRY_SENTAI_" + chara.sid, 1, 0);
                BattleRecordManager.Save("UNIT_ENTRY_RANGER_" + chara.strChid, 1, 0);
                BattleRecordManager.Save("UNIT_ENTRY_COLOR_" + ((Character.Color)chara.color), 1, 0);
                BattleRecordManager.Save("UNIT_ENTRY_CARD_" + this.cards[j].card.mCard.strCid, 1, 0);
            }
            yield return 0;
            if (!this.isChainEntry && this.isCameraAnimation)
            {
                BattleManager.UIControl.SetDisplayGaugeUi(false);
            }

            int cnt = 0;
            max = base.units.Count;
            for (int k = 0; k < max; k++)
            {
                // Delays grow by 0.2 per unit, for example 0, 0.2 and 0.4 for three cards.
                this.entryEvents.Add(this.EntryUnit(base.units[k], (float)cnt * 0.2f));
                cnt++;
            }
            while (this.entryEvents.Count > 0)
            {
                this.entryEvents.RemoveAll((System.Collections.IEnumerator x) => !x.MoveNext());
                yield return 0;
            }
            // The base EventLoop steps the nested legend memory event once per step of this loop
            // until it reports its end.
            base.NestEvent(legendMemoryEvent);
            while (!legendMemoryEvent.IsLoopEnd())
            {
                yield return 0;
            }
            // From here on no further entry can chain onto this event.
            this.canChain = false;
            if (!this.isNextChain && this.isCameraAnimation)
            {
                BattleManager.UIControl.SetDisplayGaugeUi(true);
                BattleManager.CameraControl.ResetDefaultCamera();
            }
            if (this.isCounterCheck)
            {
                List<BattleUnit> counterUnits = new List<BattleUnit>();
                if (counterUnits.Count > 0)
                {
                    int idx = UnityEngine.Random.Range(0, counterUnits.Count);
                    BattleUnit counterUnit = counterUnits[idx];
                    bool guard = 0 < LegendiaManager.GetEffects(Legendia.Effect.GUARD_ENTRY_COUNTER, null).Count;
                    if (guard)
                    {
                        BattleManager.UIControl.CreatePopupText(counterUnit.transform, UnityEngine.Vector3.zero, "参戦カウンターガード！", UnityEngine.Color.white, 0f, 0.75f, 0.8f, 0f, BattleUiControl.PopupTextType.Effect);
                    }
                }
            }
            // Only the last event in a chain runs this check, so the swap to
            // BattleCorrectMemberEvent happens once per chain.
            if (!this.isNextChain && BattleComboManager.CheckCorrectMember())
            {
                BattleManager.ChangeBattleEvent(this, new BattleCorrectMemberEvent());
            }
        }

        protected System.Collections.IEnumerator EntryUnit(BattleUnit unit, float wait)
        {
            EventTimer timer = CreateTimer(wait, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            EffectManager.CreateEffect(Effect.eff_entry_card, mainUnit.basePosition, UnityEngine.Quaternion.identity);
            timer = CreateTimer(0.5f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            EffectManager.CreateEffect(Effect.eff_entry_flash, unit.transform.position, UnityEngine.Quaternion.identity);
            unit.modelAccessor.SetDisplay(true);
            unit.modelAccessor.PlayAnimation(AnimatorUtility.GetHash(AnimatorHash.Nanori), 0f);
            unit.modelAccessor.emission.AddFlashEffect(0.5f, UnityEngine.Color.white, ColorBlender.BlendType.Add);
            unit.modelAccessor.UpdateColor(0f);
            unit.UpdateModeState();
            yield return 0;
            // Each entering unit heals the deck by 3% of max HP, truncated, so three units heal
            // three separate times.
            BattleManager.SetHealDeckHp((int)(BattleManager.DeckMaxHp * 0.03f));
            timer = CreateTimer(0.5f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            string serif = Serif.getSerif(unit.card.mCard.chid, Serif.Type.ENTRY);
            // The name fallback strips text from the first parenthesis at an index above 0 and
            // appends "!".
            if (serif.Equals(string.Empty) || (UnityEngine.Random.Range(0f, 1f) < 1f))
            {
                string name = unit.card.mCard.name;
                if (name.IndexOf("(") > 0)
                {
                    name = name.Remove(name.IndexOf("("));
                }
                else if (name.IndexOf("（") > 0)
                {
                    name = name.Remove(name.IndexOf("（"));
                }
                serif = name + "!";
            }
            BattleManager.UIControl.CreateSerifText(unit.transform, new UnityEngine.Vector3(0f, 2f, 0f), serif, new UnityEngine.Color(0.5f, 0.96f, 1f), 0f, 1f, 1f, 0f, false);
            timer = CreateTimer(1f, 1f);
            while (!timer.isEnd)
            {
                yield return 0;
            }
            yield return 0;
            unit.ResetIdleMotion(0f);
            yield break;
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

/*
 * Decides which action a battle card offers when picked up, and returns NONE whenever the current
 * sequence, a card draw, skill mode or a playing skill-text animation blocks input. The checks run
 * in a fixed priority order: chain-ability sentai selection, then a forced sentai change, then a
 * successful chain on a field sentai, then whether an event stack step is active. Outside a stack
 * step, a card appears if its sentai is on the field and attacks otherwise. Inside a stack step,
 * chain mode and trash mode choose the action.
 */
namespace Sentai
{
	public class BattleCardActionType : CustomMonoBehaviour {
		public static BattleCard.ActionType GetUpActionType(BattleCard card)
		{
			SequenceManager.SequenceType type = SequenceManager.GetCurrentSequenceType ();

			// Only the BATTLE and BATTLE_INIT sequences allow a card action.
			if ( type != SequenceManager.SequenceType.BATTLE
                && type != SequenceManager.SequenceType.BATTLE_INIT)
            {
                return BattleCard.ActionType.NONE;
            }
            if (HandsUi.IsDrawingCard)
            {
                return BattleCard.ActionType.NONE;
            }
            if (HandsUi.SkillMode)
            {
                //ショップを開いていたり、スキル発動中
                return BattleCard.ActionType.NONE;
            }
            if (BattleManager.UIControl.skillTextUi.IsPlayingAnim)
            {
                return BattleCard.ActionType.NONE;
            }
            //連携アビリティで選択された戦隊はアピアランスのみ
            if (HandsUi.ChainModeSentai && HandsUi.ChainMode)
            {
                // A card appears only when its sentai id matches the selected chain sentai and the
                // chain check passes. Other cards that pass the chain check attack, and the rest
                // get NONE.
                int cardSentaiID = card.card.mSentai.sid;
                if (HandsUi.SentaiChainSentaiID == cardSentaiID
                    && BattleChainManager.isChainSuccess(card))
                {
                    return BattleCard.ActionType.APPEARANCE;
                }
                else if (BattleChainManager.isChainSuccess(card))
                {
                    return BattleCard.ActionType.ATTACK;
                }
                else
                {
                    return BattleCard.ActionType.NONE;
                }
            }

            bool is_field_sentai = BattleManager.CheckFieldSentai(card);
            if (BattleManager.CanOnlySentaiChange())
            {
                //アビリティによる指定があった場合は、
                //チェンジカード(エビルとレッドの位置変更)
                if (!BattleCardManager.IsSentaiChangeCard())
                {
                    return BattleCard.ActionType.SENTAI_CHANGE;
                }
                else
                {
                    if (is_field_sentai)
                    {
                        return BattleCard.ActionType.NONE;
                    }
                    else
                    {
                        return BattleCard.ActionType.SENTAI_CHANGE;
                    }
                }
            }

            bool is_chain_success = BattleChainManager.isChainSuccess(card);
            int chain_count = BattleChainManager.GetCurrentChainCount();

            

            // This runs before the stack-step check, so a card that passes the chain check with
            // its sentai on the field appears in either step.
            if (is_chain_success
                && BattleManager.CheckFieldSentai(card))
            {
                return BattleCard.ActionType.APPEARANCE;
            }

            //スタックステップでない場合
            if (!BattleManager.IsCardEventStack())
            {
                if (is_field_sentai)
                {
                    return BattleCard.ActionType.APPEARANCE;
                }
                else
                {
                    return BattleCard.ActionType.ATTACK;

                }
            }
            //スタックステップの場合
            else
            {
                // A successful chain in chain mode takes precedence over trash mode.
                if (is_chain_success
                    && HandsUi.ChainMode)
                {
                    // 戦隊一致しているか
                    if (is_field_sentai)
                    {
                       return BattleCard.ActionType.APPEARANCE;
                    }
                    else
                    {
                        return BattleCard.ActionType.ATTACK;
                    }
                }
                else if (HandsUi.TrushMode
                    && !HandsUi.ChainMode)
                {
                   
                    if (is_field_sentai)
                    {
                        return BattleCard.ActionType.APPEARANCE;
                    }
                    else
                    {
                        return BattleCard.ActionType.ATTACK;
                    }
                }
                else if (HandsUi.TrushMode)
                {
                    return BattleCard.ActionType.TRUSH;
                }
                else
                {
                    // During a stack step with neither mode active, the card has no action.
                    return BattleCard.ActionType.NONE;
                }
            }
		}
	}
}

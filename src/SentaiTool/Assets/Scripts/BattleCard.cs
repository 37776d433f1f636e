/*
 * Turns the swipe commands made on one hand card into battle actions and works out what each
 * action costs. Each Command method first learns from BattleManager which action the direction
 * means. It then checks BattleCardManager.CanUse, and only then calls the battle side and marks
 * the card spent with UseBattleCard followed by EndCardAction. The returned UseCardType tells the
 * caller whether the card was used, a menu was opened, or nothing happened. GetUseCommandCost maps
 * a direction to an action, and GetUseActionCost prices that action from the card's master cost
 * and the active field cost effects.
 */
using System;
using System.Collections.Generic;
namespace Sentai
{
	public class BattleCard
	{
		/// <summary>
		/// Card data read by every command and cost calculation; kept out of serialization.
		/// </summary>
		[System.NonSerialized]
		public UserCardDto card;

		/// <summary>
		/// SUPPORT_SKILL1 and SUPPORT_SKILL2 must stay adjacent, because CommandSupportSkill
		/// reaches them by adding an index to SUPPORT_SKILL1.
		/// </summary>
		public enum ActionType {
			NONE = 0	,
		
			// 上
			APPEARANCE	,	// 登場

			CARD_CHANGE	,	// カード入れ替え
			UNIT_CHANGE	,	// ユニット交代

			// 下
			ATTACK	,
			ATTACK_SUPPORT	,

			// 左右
			SUPPORT_SKILL1	,
			SUPPORT_SKILL2	,

			// スワイプ
			SENTAI_CHANGE			,	// 戦隊バトルチェンジ
			SENTAI_CHANGE_APPEARANCE,	// 戦隊チェンジ時に一緒に登場する人
			SENTAI_CHANGE_CHAIN		,	// 戦隊チェンジ時に消費する人

			TRUSH	,	// ゴミ箱にいれる
			DISCARD	,	// 捨てる
		}


		public BattleCard( UserCardDto card ) {
			this.card = card;
		}

		public enum CommandType {
			UP = 0,
			RIGHT,
			LEFT,
			DOWN,
		}

		//  アクション系
		public UseCardType CommandAttack() {
			UseCardType ret = UseCardType.NOT;
			ActionType type = BattleManager.GetUpActionType(this); 
			bool canUse = BattleCardManager.CanUse(this, ActionType.ATTACK );
			if( !canUse ) return ret;

			// The attack only goes ahead when this card is in the waiting hand; every other
			// waiting card becomes a supporter.
			if( BattleCardManager.GetWaitHands().Contains( this ) ) {
				HandsUi.EnableChain();

				//必殺技発動演出準備
				var sorces = new System.Collections.Generic.List<BattleCard>(BattleCardManager.GetWaitHands());
				sorces.Remove(this);
				BattleManager.UseAppearanceBattleSkill(this, sorces);

				BattleCardManager.UseBattleCard( this , type , false );

				int viceNum = sorces.Count;
				for( int i = 0; i < viceNum; i++ ) {
					var card = sorces[ i ];
					BattleCardManager.UseBattleCard( card , ActionType.ATTACK_SUPPORT , true );
					BattleCardManager.EndCardAction( true );
				}
				BattleCardManager.EndCardAction( true );

				ret = UseCardType.USE;

			}
			return ret;
		}
		
		/// <summary>
		/// ssIndex 0 selects SUPPORT_SKILL1 and ssid1, and 1 selects SUPPORT_SKILL2 and ssid2. The
		/// card action is ended here only when the skill has no drawn effect; otherwise this method
		/// leaves it open.
		/// </summary>
		public UseCardType CommandSupportSkill( int ssIndex ) {
			UseCardType ret = UseCardType.NOT;

			bool canUse = BattleCardManager.CanUse(this, ActionType.SUPPORT_SKILL1 + ssIndex );
			if( !canUse ) return ret;

			ret = UseCardType.USE;
			BattleManager.UseSupportSkill( this , ssIndex );	// SkillIndex => 左右で0か1が来る
			BattleCardManager.UseBattleCard( this , ActionType.SUPPORT_SKILL1 + ssIndex , false );

			// スキルの演出時間を確認
			MSkill skill = MasterDataSkill.GetSKillData( ssIndex == 0 ? this.card.mCard.ssid1 : this.card.mCard.ssid2 );
			if( !BattleSkillManager.CheckDrawBattleSkill( skill ) ) {
				BattleCardManager.EndCardAction( true );
			}

			// 赤肩スキルだったら、チュートリアル終了確認メソッドを呼ぶ
			CardFrameAccessor.SSType type = ( CardFrameAccessor.SSType ) skill.type - 1;
			if (type == CardFrameAccessor.SSType.Red)
            {
                TutorialManager.TutorialSSRedEnd();
            }
            
            // Starts the support-skill-use tutorial step only when the card-get step is flagged
            // and the use step is not.
            if( TutorialManager.flags.Contains( TutorialManager.TutorialType.TutorialStageFirstSSCardGet ) &&
                 !TutorialManager.flags.Contains( TutorialManager.TutorialType.TutorialStageFirstSSUse ) ){
                
                BattleTutorialEvent.SetTutorial( TutorialManager.TutorialType.TutorialStageFirstSSUse );
            }

			return ret;
		}
		
		/// <summary>
		/// Both appearance kinds place the unit and are recorded as APPEARANCE. UNIT_CHANGE only
		/// opens a dialog and returns DIALOG without spending the card, while CARD_CHANGE spends it
		/// and still returns DIALOG.
		/// </summary>
		public UseCardType CommandUp() {
			UseCardType ret = UseCardType.NOT;
			ActionType type = BattleManager.GetUpActionType(this); 
			bool canUse = BattleCardManager.CanUse(this, type );
			if( !canUse ) return ret;

			switch( type ) {
				case ActionType.APPEARANCE:

					BattleManager.BattleUnitApperance( this );
					BattleCardManager.UseBattleCard( this , ActionType.APPEARANCE , false );
					BattleCardManager.EndCardAction( true );
					ret = UseCardType.USE;
					break;

				case ActionType.SENTAI_CHANGE_APPEARANCE:

					BattleManager.BattleUnitApperance( this );
					BattleCardManager.UseBattleCard( this , ActionType.APPEARANCE , false );
					BattleCardManager.EndCardAction( true );
					ret = UseCardType.USE;
					break;

				case ActionType.UNIT_CHANGE:

					BattleManager.BattleUnitChange( this );
					ret = UseCardType.DIALOG;
					break;

				case ActionType.CARD_CHANGE:

					BattleManager.BattleUnitCardChange( this );
					BattleCardManager.UseBattleCard( this , ActionType.CARD_CHANGE , false );
					BattleCardManager.EndCardAction( true);
					ret = UseCardType.DIALOG;
					break;

				case ActionType.SENTAI_CHANGE:

					// Puts the hand into sentai chain mode for this card's sentai and records the
					// change under a key built from the sentai id.
					HandsUi.EnableChain();
					HandsUi.EnableSentaiChain();
					HandsUi.SentaiChainSentaiID = this.card.mSentai.sid;
					BattleRecordManager.Save< int >( "SENTAI_CHANGE_" + this.card.mSentai.sid , 1 );
					BattleManager.hideBatonTouch();

					List< BattleCard > chainCards = new System.Collections.Generic.List<BattleCard>();

					BattleCardManager.UseBattleCard( this , ActionType.SENTAI_CHANGE , false );
					int cardNum = chainCards.Count;
					for( int i = 0; i < cardNum; i++ ) {
						BattleCardManager.UseBattleCard( chainCards[ i ] , ActionType.SENTAI_CHANGE_APPEARANCE , true );
					}

					// カードを戦隊入れ替えに使用
					BattleManager.SentaiChange( this, chainCards );

					ret = UseCardType.USE;
					break;
			}

			// カードの番号設定
			HandsUi.UpdateCardNavigation();
			return ret;
		}
		
		/// <summary>
		/// Only a TRUSH down action does anything; every other type returns NOT without calling
		/// CanUse.
		/// </summary>
		public UseCardType CommandDown() {
			UseCardType ret = UseCardType.NOT;
			ActionType type = BattleManager.GetDownActionType(this); 

			switch( type ) {
				case ActionType.TRUSH:

					ret = UseCardType.NOT;

					List< BattleCard > chainCards = new List< BattleCard >( BattleCardManager.GetWaitHands() );
					chainCards.Remove( this );

					HandsUi.EnableTrush();

					BattleCardManager.UseBattleCard( this , ActionType.TRUSH , false );

					// The pending deck HP damage is fixed and its bar animation stopped before the
					// card is removed and the action ended.
					BattleManager.SetFixingDamageDeckHp();
					BattleManager.PreDamageFixingHpBarAnimStop();
					BattleManager.BattleCardRemove( this );
					BattleCardManager.EndCardAction( true );
					ret = UseCardType.USE;
					break;
			}

			return ret;
		}

		// 行動前消費値を取得するメソッド
		public Cost GetUseActionCost( ActionType type ) {

			if( type == ActionType.NONE ) return new Cost();
			Cost ret = new Cost();

			switch( type ) {
				case ActionType.APPEARANCE:
				case ActionType.CARD_CHANGE:
				case ActionType.UNIT_CHANGE:

				case ActionType.ATTACK:
				case ActionType.ATTACK_SUPPORT:
				case ActionType.SUPPORT_SKILL1:
				case ActionType.SUPPORT_SKILL2:

				case ActionType.SENTAI_CHANGE:
				case ActionType.SENTAI_CHANGE_CHAIN:


					// スキルがセットされていないやつには消費コスト適応しなくていいのでは
					if( type == ActionType.SUPPORT_SKILL1 || type == ActionType.SUPPORT_SKILL2 ) {
						// A support slot with no skill data returns early with cost and baseCost
						// still at -1, skipping the minimum clamp.
						MSkill skill = MasterDataSkill.GetSKillData( type == ActionType.SUPPORT_SKILL1 ? card.mCard.ssid1 : card.mCard.ssid2 );
						if( skill == null ) return ret;
					}
					ret.baseCost = ret.cost = card.mCard.cost;

					// コスト変更分の計算
					List< FieldEffect > effects = FieldEffectManager.GetFieldEffect( FieldEffect.Type.COST_DOWN );
					// Each active effect moves the cost by one step regardless of its own data: a
					// card costing 3 under two COST_DOWN and one COST_UP ends at 3 - 2 + 1 = 2.
					if( effects != null ){
						int effNum = effects.Count;
						for( int i = 0; i < effNum; i++ ) {
							ret.cost--;
						}
					}
					effects = FieldEffectManager.GetFieldEffect( FieldEffect.Type.COST_UP );
					if( effects != null ){
						int effNum = effects.Count;
						for( int i = 0; i < effNum; i++ ) {
							ret.cost++;
						}
					}

					break;

				case ActionType.SENTAI_CHANGE_APPEARANCE:
					
					ret.cost = ret.baseCost = 0;
					return ret;

				case ActionType.TRUSH:
				case ActionType.DISCARD:

					ret.cost = ret.baseCost = 0;
					return ret;
			}


			// Only priced actions reach this line. A cost pushed below 1 is raised to 1, so cost 1
			// with two COST_DOWN effects goes to -1 and then to 1, while baseCost keeps the master
			// value.
			if( ret.cost < 1 ) ret.cost = 1;

			return ret;
		}

		// 行動前消費値を取得するメソッド
		public Cost GetUseCommandCost( CommandType type ) {

			// UP is always priced as APPEARANCE, whatever the up swipe resolves to, and DOWN as
			// ATTACK. Any other value gets a Cost with -1 fields.
			switch( type ) {
			
				case CommandType.UP:
					return GetUseActionCost( ActionType.APPEARANCE );

				case CommandType.RIGHT:
					return GetUseActionCost( ActionType.SUPPORT_SKILL1 );

				case CommandType.LEFT:
					return GetUseActionCost( ActionType.SUPPORT_SKILL2 );

				case CommandType.DOWN:
					return GetUseActionCost( ActionType.ATTACK );
			}

			return new Cost();
		}

		public enum UseCardType {
			NOT = 0,
			USE	,	// 処理に影響あり
			DIALOG	// メニューを表示
		}

		public bool IsSkillAddEffect() {
			return false;
		}

		/// <summary>
		/// A value of -1 in cost or baseCost means GetUseActionCost never set it.
		/// </summary>
		public class Cost {

			public Color color; 
			public int cost = -1;	// 最終的に消費するコスト
			public int baseCost = -1;	// ベースとなる基本コスト

			public enum Color {
				NORMAL,
				GREEN,
				RED
			}

		}
	}
}

/*
 * Models one buff or debuff on a battle unit. Points are added toward it, and each time the
 * gathered points reach the threshold in NEED_BUFF_POINTS, the effect gains a turn. Update spends
 * one turn per call and reports when the effect has run out, while the static constants set each
 * effect's strength. Enum values below BUFF_DEBUFF_LINE are buffs and those above it are debuffs.
 * Display names come from the LabelAttribute on each value.
 */
using System.Collections.Generic;

namespace Sentai {
	public class Buff {
		/// <summary>
		/// Buffs number from 1 and debuffs from 1001. STUN restarts the count at 1016, leaving a
		/// gap after AUTO_DAMAGE at 1007.
		/// </summary>
		public enum BuffType {
			[LabelAttribute("攻撃アップ")]ATK_UP = 1,
			[LabelAttribute("防御アップ")]DEF_UP,
			[LabelAttribute("速度アップ")]SPD_UP,
			[LabelAttribute("命中率アップ")]MISS_DOWN,
			[LabelAttribute("会心率アップ")]CRITICAL_UP,
			[LabelAttribute("会心回避アップ")]CRITICAL_HITRATE_DOWN,
			[LabelAttribute("HP自動回復")]AUTO_HEAL,
			[LabelAttribute("シールド")]SHIELD,
			[LabelAttribute("無敵")]DAMAGE_INVALID,
			[LabelAttribute("異常バリア")]DEBUFF_INVALID,
			[LabelAttribute("反撃")]COUNTER,
			[LabelAttribute("反射")]DAMAGE_REFLECTION,
			[LabelAttribute("我慢")]GUTS,
			[LabelAttribute("身代わり")]SURROGATE,
			[LabelAttribute("魂の守り")]AUTO_REVIVE,

			[LabelAttribute("攻撃ダウン")]ATK_DOWN = 1001,
			[LabelAttribute("防御ダウン")]DEF_DOWN,
			[LabelAttribute("速度ダウン")]SPD_DOWN,
			[LabelAttribute("命中率ダウン")]MISS_UP,
			[LabelAttribute("会心率ダウン")]CRITICAL_DOWN,
			[LabelAttribute("会心回避ダウン")]CRITICAL_HITRATE_UP,
			[LabelAttribute("持続ダメージ")]AUTO_DAMAGE,
			[LabelAttribute("スタン")]STUN = 1016,
			[LabelAttribute("凍結")]FROZEN,
			[LabelAttribute("睡眠")]SLEEP,
			[LabelAttribute("挑発")]PROVPCATOPM,
			[LabelAttribute("爆弾")]BOMB,
			[LabelAttribute("強化無効")]BUFF_INVALID,
			[LabelAttribute("回復無効")]HEAL_INVALID,
			[LabelAttribute("復活不可")]REVIVE_INVALID,
			[LabelAttribute("スキル再使用時間増加")]COOL_TIME_UP,
			[LabelAttribute("沈黙")]SILENCE,
			[LabelAttribute("忘却")]PASSIVE_SKILL_INVALID,
			[LabelAttribute("オーブ無効")]ORB_INVALID,
		};

		public enum Result {
			FAILED ,
			RESIST,
			SUCCESS,
		};

		/// <summary>
		/// Each up and down pair has equal size and opposite sign. The MISS and CRT_HIT pairs carry
		/// the sign of the rate in their labels, so MISS_DOWN_RATE is +30 and MISS_UP_RATE is -30.
		/// </summary>
		public static readonly float ATK_UP_RATE = 0.5f;
		public static readonly float ATK_DOWN_RATE = -0.5f;

		public static readonly float DEF_UP_RATE = 0.5f;
		public static readonly float DEF_DOWN_RATE = -0.5f;

		public static readonly float SPD_UP_RATE = 3.0f;
		public static readonly float SPD_DOWN_RATE = -3.0f;

		public static readonly int CRT_UP_RATE = 30;
		public static readonly int CRT_DOWN_RATE = -30;

		public static readonly int CRT_HIT_DOWN_RATE = -30;
		public static readonly int CRT_HIT_UP_RATE = 30;

		public static readonly int MISS_UP_RATE = -30;
		public static readonly int MISS_DOWN_RATE = 30;

		public static readonly float AUTO_DAMAGE_RATE = 0.10f;
		public static readonly float AUTO_HEAL_RATE = 0.10f;

		public static readonly int SHIELD_VALUE = 500;

		/// <summary>
		/// IsBuff counts any value under 1000 as a buff.
		/// </summary>
		public static readonly int BUFF_DEBUFF_LINE = 1000;
		/// <summary>
		/// Points needed for each successive turn, indexed by sumTurn; once past the last entry,
		/// that entry is reused. Every type given to AddPoint or GetNeedPoint needs a row here, or
		/// the lookup throws KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<BuffType ,int[]> NEED_BUFF_POINTS = new Dictionary<BuffType, int[]>() {
			// バフ
			{ BuffType.ATK_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.DEF_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.SPD_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.MISS_DOWN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.CRITICAL_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.CRITICAL_HITRATE_DOWN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.AUTO_HEAL, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.SHIELD, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.DAMAGE_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.DEBUFF_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.COUNTER, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.DAMAGE_REFLECTION, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.GUTS, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.SURROGATE, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.AUTO_REVIVE, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			// デバフ
			{ BuffType.ATK_DOWN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.DEF_DOWN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.SPD_DOWN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.MISS_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.CRITICAL_DOWN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.CRITICAL_HITRATE_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.AUTO_DAMAGE, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.STUN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.FROZEN, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.SLEEP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.PROVPCATOPM, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.BOMB, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.BUFF_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.HEAL_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.REVIVE_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.COOL_TIME_UP, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.SILENCE, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.PASSIVE_SKILL_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
			{ BuffType.ORB_INVALID, new int[]{ 100 , 100 , 100 , 100 , 100 , 100 , 100 , 100 } },
		};

		public BuffType buffType {
			get;
			protected set;
		}
		public BattleUnit bufferUnit {
			get;
			protected set;
		}
		public int turn {
			get;
			protected set;
		}
		/// <summary>
		/// Set when a unit buffs itself from zero turns, so the next Update is skipped and the new
		/// turn is not spent at once.
		/// </summary>
		public bool selfFirst {
			get;
			protected set;
		}
		/// <summary>
		/// Count of turns earned so far, held at the threshold row's last index.
		/// </summary>
		public int sumTurn {
			get;
			protected set;
		}
		/// <summary>
		/// Leftover points carried toward the next turn.
		/// </summary>
		public int point {
			get;
			protected set;
		}
		/// <summary>
		/// Effect-specific amount; AddPoint sets it to SHIELD_VALUE when a shield gains its first
		/// turn.
		/// </summary>
		public int value;

		public Buff(Buff.BuffType type , BattleUnit buffer){
			this.buffType = type;
			this.bufferUnit = buffer;
			this.turn = 0;
			this.sumTurn = 0;
			this.selfFirst = false;

		}

		/// <summary>
		/// Returns true when the effect has run out. Starting from turn 2, the first call returns
		/// false and the next returns true; a turn already at 0 also returns true. A pending
		/// selfFirst uses up one call without spending a turn.
		/// </summary>
		public bool Update(){
			if( selfFirst ) {
				selfFirst = false;
				return false;
			}

			this.turn--;
			if( this.turn <= 0 ) {
				this.turn = 0;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Turns as many full thresholds as the points cover into turns and keeps the remainder.
		/// With thresholds of 100, adding 250 to 0 gives two turns, sumTurn 2 and 50 points left.
		/// </summary>
		public void AddPoint( int point , bool self ) {
			this.point += point;

			int[] points = NEED_BUFF_POINTS[this.buffType];
			while( points[ this.sumTurn ] <= this.point) {
				this.point -= points[ this.sumTurn ];
				if( self && this.turn == 0) this.selfFirst = true;
				this.turn++;

				this.sumTurn++;
				// Clamps the index so later turns keep using the last threshold instead of running
				// off the array.
				if( points.Length <= this.sumTurn ) this.sumTurn = points.Length - 1;

				if( this.turn == 1 && this.buffType == BuffType.SHIELD ) {
					this.value = SHIELD_VALUE;
				}
			}
		}

		/// <summary>
		/// Returns the whole threshold for the next turn, not the amount still missing; subtract
		/// point to get that.
		/// </summary>
		public int GetNeedPoint() {
			int[] points = NEED_BUFF_POINTS[this.buffType];
			return points[ this.sumTurn ];
		}

		public bool IsBuff() {
			return IsBuff( this.buffType );
		}

		public string GetName() {
			return GetName( this.buffType );
		}

		/// <summary>
		/// Falls back to an empty string when the value has no label.
		/// </summary>
		public static string GetName( BuffType type ) {
			string ret = LabelAttribute.GetLabel( type );
			if( ret !=  null )	return ret;
			return string.Empty;
		}

		public static bool IsBuff( BuffType type ) {
			return (int)type < BUFF_DEBUFF_LINE;
		}
	}
}

/*
 * Effect identifiers are numbered by position, from eff_punch_hit at 0 to eff_ui_card_break at 34;
 * inserting or reordering members shifts every later number and breaks anything stored as an
 * integer.
 */
using UnityEngine;

namespace Sentai
{
	public enum Effect
	{
		eff_punch_hit = 0,
		eff_entry_card,
		eff_entry_flash,
		eff_explosion,
		eff_support_entry,
		eff_heal,
		eff_muzzle_flash,
		eff_arrow,
		eff_soulaura,
		eff_firewall,
		eff_target_cursor,
		eff_action_cursor,
		eff_action_sub_cursor,
		eff_select_arrow,
		eff_shadow,
		eff_dropitem,
		eff_hit_bom,
		eff_smoke,
		eff_down_smoke,
		eff_hit00,
		eff_hit01,
		eff_hit02,
		eff_hit03,
		eff_shot00,
		eff_color_explosion,
		eff_hibana00,
		eff_hibana01,
		eff_hibana02,
		eff_buff,
		eff_entry,
		eff_debuff_clear,
		eff_resurrection,
		eff_poison_dot,
		eff_crisis,
		eff_ui_card_break,
	}
}

/*
 * Picks out which of a gadget's effects match a given effect type, resolving the gadget's
 * comma-separated effect ids through the effect master data.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	public class VGadget
	{
		public enum Effect
		{
			HP_UP = 1,
			ATK_UP,
			DEF_UP,
			SPD_UP,
			RESIST_DEBUFF = 12
		}

		/// <summary>
		/// A null gadget gives an empty list. Otherwise the result holds only the looked-up entries
		/// whose effectId equals the requested enum value. int.Parse throws on any empty or
		/// non-numeric item, such as one left by a trailing comma.
		/// </summary>
		public static List<MVGadgetEffect> GetVGadgetEffect(MVGadget mVGadet, VGadget.Effect effect)
		{
			List<MVGadgetEffect> list = new List<MVGadgetEffect>();
			if (mVGadet == null)
			{
				return list;
			}
			int[] array = Array.ConvertAll<string, int>(mVGadet.vgEffectIds.Split(new char[]
			{
				','
			}), (string s) => int.Parse(s));
			int num = array.Length;
			for (int i = 0; i < num; i++)
			{
				int id = array[i];
				MVGadgetEffect vGadgetEffectData = MasterDataVGadgetEffect.GetVGadgetEffectData(id);
				if (vGadgetEffectData.effectId == (int)effect)
				{
					list.Add(vGadgetEffectData);
				}
			}
			return list;
		}
	}
}

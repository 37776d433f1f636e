/*
 * Enums for special-effect scope, target kind and stat, with explicit values matching master-data
 * integers.
 */
using UnityEngine;

namespace Sentai
{
	public class SpecialEffect 
	{
		public enum Mode
		{
			CHAPTER = 1,
			STAGE = 2,
		}
		
		public enum Target
		{
			CARD = 1,
			COLOR = 2,
			SENTAI = 3,
		}
		
		public enum Type
		{
			HP_UP = 1,
			ATK_UP = 2,
			DEF_UP = 3,
			SPD_UP = 4,
		}
	}
}

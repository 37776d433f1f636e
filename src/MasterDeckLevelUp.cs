/*
 * Serializable row of per-level deck limits and bonuses, keyed by deck ID and level, with display
 * text.
 */
namespace Sentai
{
	[System.Serializable]
	public class MDeckLevelUp {
		public long dlvId;
		public int deckId;
		public int level;
		public int cardMax;
		public int sentaiMax;
		public int initSoul;
		public int soulMax;
		public int powerMax;
		public int addPower;
		public int lgdSlotMax;
		public string lvDescription;
		public string levelUpInfo;
	}
}

/*
 * Serializable row naming the weapon models and the wait, move, attack and other motions for one
 * motion ID, plus display flags.
 */
namespace Sentai
{
	[System.Serializable]
	public class MWeaponMotion {
		public int wmid;
		public string wModel1;
		public string wModel2;
		public string wName;
		public string uName;
		public int wHideFlag;
		public string waitMotion;
		public string moveMotion;
		public string attackMotion;
		public string otherMotion;
		public int notHavingWFlag;
		public int spMoveFlag;
	}
}

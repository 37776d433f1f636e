/*
 * Holds a user's basic profile values and currencies; experience can only grow through
 * AddExperience.
 */
using UnityEngine;

namespace Sentai
{
	//============================================================
	public class UserDataBasis
	{
		public int id = 1;
		public string name = string.Empty;
		public int experience;
		public int job;
		public int coin;
		public int diamond;
        public int extendUnitCount;
        public int selectSetlist;

        public void AddExperience(int exp)
		{
			// Negative amounts are ignored, so experience is never lowered here.
			if (exp < 0){ return ; }
            experience += exp;
            experience = Mathf.Min(experience, int.MaxValue);
		}
	}
}

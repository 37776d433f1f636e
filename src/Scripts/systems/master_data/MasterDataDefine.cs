/*
 * Wrapper whose Weapon list holds the weapon entries; if it is never set, the list is null.
 */
using System.Collections.Generic;

namespace Sentai
{
	public struct MasterWeaponJson
	{
		public List<MasterWeapon> Weapon;
	}
}

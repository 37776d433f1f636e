/*
 * One owned weapon, where id identifies the owned copy and weaponId its master record. Each getter
 * looks up the master record again and falls back when it is missing: empty name, level 1,
 * attribute None, equip type Weapon, growth type 1.
 */
using UnityEngine;

namespace Sentai
{
	//============================================================
	public class UserDataWeapon
	{
		public int id;
		public int weaponId;
		public int experience;

		public MasterWeapon GetWeaponData()
		{
			return MasterDataWeapon.GetWeaponData(weaponId);
		}

		public string GetName()
		{
			MasterWeapon wepData = GetWeaponData();
			return (wepData == null) ? string.Empty : wepData.name;
		}


		public int GetLevel()
		{
			MasterWeapon wepData = GetWeaponData();

			// Level is derived from accumulated experience through the exp table for this weapon's
			// growth type.
			return (wepData == null) ? 1 : MasterDataWeaponExpTable.GetWeaponLevel(experience, wepData.growthType);
		}

		public DefineAttribute GetAttribute()
		{
			MasterWeapon wepData = GetWeaponData();
			return (DefineAttribute)((wepData == null) ? (int)DefineAttribute.None : wepData.attribute);
		}

		public DefineEquipType GetEquipType()
		{
			MasterWeapon wepData = GetWeaponData();
			return (DefineEquipType)((wepData == null) ? (int)DefineEquipType.Weapon : wepData.equipType);
		}
		
		public int GetGrowthType()
		{
			MasterWeapon wepData = GetWeaponData();
			return (wepData == null) ? 1 : wepData.growthType;
		}

        public void AddExperience(int exp)
        {
            // Negative amounts are ignored, so experience never decreases through this method.
            if (exp < 0) { return; }
            experience += exp;
            experience = Mathf.Min(experience, int.MaxValue);
        }
    }
}

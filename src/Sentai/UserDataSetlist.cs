/*
 * A named equipment loadout holding one id list per equipment category, with each list indexed by
 * SetType.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	//============================================================
	public class UserDataSetlist
	{
		public string name = string.Empty;
		public List<int> headList = new List<int>();
		public List<int> bodyList = new List<int>();
		public List<int> legList = new List<int>();
		public List<int> weaponList = new List<int>();
		public List<int> itemList = new List<int>();

		public List<int> GetEquipList(DefineEquipType type)
		{
			// An unmatched category returns a new empty list, so GetEquip then throws for any
			// index; matched categories return the stored list itself, and changes to it change
			// this set.
			List<int> list = new List<int>();
			switch (type)
			{
			case DefineEquipType.Head:		list = headList;	break;		  
			case DefineEquipType.Body:		list = bodyList;	break;		  
			case DefineEquipType.Leg:		list = legList;		break;		  
			case DefineEquipType.Weapon:	list = weaponList;	break;		  
			case DefineEquipType.Item:		list = itemList;	break;
			default:  break;
			}
			return list;
		}

		public int GetEquip(DefineEquipType equipType, SetType setType)
		{
			List<int> list = GetEquipList(equipType);
			// The list must already contain an entry at this SetType index; this method never
			// grows it.
			return list[(int)setType];
		}

		public void SetEquip(SetType setType, int setId)
		{
            // The target list is chosen from the weapon's own equip type, looked up by id in
            // DatabaseUser.
            UserDataWeapon data = DatabaseUser.GetUserWeaponData(setId);
            List<int> list = GetEquipList(data.GetEquipType());

            // Writes into an existing slot only; the list must already be long enough for the
            // index.
            list[(int)setType] = setId;
		}

	}
}

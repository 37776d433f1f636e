/*
 * Static accessors over the user's save data, held as one DatabaseUserJson inside the JsonData
 * singleton; every method reads Instance.item, so CreateInstance must have loaded it first.
 * Setlists are read by index, user weapons are searched by their id in a list, and coin and
 * diamond balances are changed in place with negative amounts rejected. Weapon validation also
 * consults the weapon master table, and deleting a weapon only removes it from the weapon list,
 * leaving any setlist entries as they are.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    public class DatabaseUser : JsonData<DatabaseUser, DatabaseUserJson>
    {
        public static readonly string AccountKey = "PlayerAccount";

        /// <summary>
        /// Private, so outside code cannot construct it; the object comes from
        /// JsonData.CreateInstance.
        /// </summary>
        DatabaseUser()
        { 
        }

        public static UserDataBasis GetUserBasisData()
        { 
            return Instance.item.userdata_basis;
        }

        #region Setlist
        public static UserDataSetlist GetSelectSetlistData()
        { 
            // selectSetlist is used as the index without the range check that GetSetlistData
            // applies.
            int index = Instance.item.userdata_basis.selectSetlist;
            return Instance.item.userdata_setlist[index];
        }

        public static UserDataSetlist GetSetlistData(int index)
        {
            // Out-of-range indexes, negatives included, yield null instead of an element; e.g.
            // with 3 setlists, index 3 or -1 returns null.
            if (0 <= index && index < Instance.item.userdata_setlist.Count)
            {
                return Instance.item.userdata_setlist[index];
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region UserWeapon
        public static List<UserDataWeapon> GetAllUserWeaponData()
        { 
            // Returns the stored list itself, so changes the caller makes alter the save data
            // directly.
            return Instance.item.userdata_weapons;
        }

        /// <summary>指定したユーザがもっている植神を取得する</summary>
        public static UserDataWeapon GetUserWeaponData(int id)
        { 
            // Linear search on the user weapon's id, not its weaponId; List.Find gives null when
            // nothing matches and the first match if ids repeat.
            UserDataWeapon rdata = Instance.item.userdata_weapons.Find(x =>
                {
                    return x.id == id;
                });

            return rdata;
        }

        /// <summary>指定したユーザのタイプ別植神を取得する</summary>
        public static List<UserDataWeapon> GetTypeUserWeaponData(DefineEquipType type)
        { 
            // FindAll builds a new list, possibly empty, of the weapons whose GetEquipType equals
            // type.
            List<UserDataWeapon> rdata = Instance.item.userdata_weapons.FindAll( x =>
                { 
                    return x.GetEquipType() == type;
                });

            return rdata;
        }

        /// <summary>
        /// True only when the user weapon exists and its weaponId resolves to a master weapon row;
        /// a null from either lookup gives false.
        /// </summary>
        public static bool UserWeaponValidation(int id)
        { 
            UserDataWeapon weapon = GetUserWeaponData(id);

            if (weapon == null)
            {
                return false;
            }

            MasterWeapon mdata = MasterDataWeapon.GetWeaponData(weapon.weaponId);
            if (mdata == null)
            {
                return false;
            }

            return true;
        }

        public static bool IsUserWeaponRegisteredInSetlist(int id)
        { 
            // Scans every setlist's head, body, leg and weapon lists without stopping early; any
            // hit sets the result to true, and no setlists gives false.
            bool isIncluded = false;
            var list = Instance.item.userdata_setlist;
            for (int i = 0, size = list.Count; i < size; i++)
            {
                if (list[i].headList.Contains(id)) isIncluded = true;
                if (list[i].bodyList.Contains(id)) isIncluded = true;
                if (list[i].legList .Contains(id)) isIncluded = true;
                if (list[i].weaponList.Contains(id)) isIncluded = true;
            }

            return isIncluded;
        }

        public static void DeleteUserWeapon(int id)
        {
            // Removes only the first entry with this id and does nothing when none matches;
            // setlists that hold the id are not touched, so callers can check
            // IsUserWeaponRegisteredInSetlist first.
            UserDataWeapon data = Instance.item.userdata_weapons.Find(x =>
                { 
                    return x.id == id;
                });

            if (data != null)
            {
                Instance.item.userdata_weapons.Remove(data);
            }
        }
        #endregion UserWeapon

        #region Coin
        public static void IncreaseCoin(int param)
        {
            // Negative amounts are ignored without any signal to the caller.
            if (param < 0)
            {
                return;
            }

            Instance.item.userdata_basis.coin += param;
            Instance.item.userdata_basis.coin = Mathf.Min(Instance.item.userdata_basis.coin, int.MaxValue);
        }

        public static bool DecreaseCoin(int param)
        {
            if (param < 0)
            {
                return false;
            }

            // Refuses, leaving the balance unchanged, when the amount is negative or above the
            // balance; e.g. coin 100 with param 150 returns false, while param 100 returns true
            // and leaves 0.
            if (Instance.item.userdata_basis.coin < param)
            {
                return false;
            }

            Instance.item.userdata_basis.coin -= param;
            Instance.item.userdata_basis.coin = Mathf.Max(Instance.item.userdata_basis.coin, 0);

            return true;
        }
        #endregion Coin

        #region Diamond
        public static void IncreaseDiamond(int param)
        { 
            // Same rule as IncreaseCoin, applied to the diamond balance.
            if (param < 0)
            {
                return;
            }

            Instance.item.userdata_basis.diamond += param;
            Instance.item.userdata_basis.diamond = Mathf.Min(Instance.item.userdata_basis.diamond, int.MaxValue);
        }

        public static bool DecreaseDiamond(int param)
        {
            if (param < 0)
            {
                return false;
            }

            // Mirrors DecreaseCoin for diamonds: e.g. diamond 5 with param 5 leaves 0 and returns
            // true, while param 6 returns false.
            if (Instance.item.userdata_basis.diamond < param)
            {
                return false;
            }

            Instance.item.userdata_basis.diamond -= param;
            Instance.item.userdata_basis.diamond = Mathf.Max(Instance.item.userdata_basis.diamond, 0);

            return true;
        }
        #endregion Diamond
    }
}

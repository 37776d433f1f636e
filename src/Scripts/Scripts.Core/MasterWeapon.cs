/*
 * One weapon master row: job, equip and attribute codes, rale, a level cap, base and maximum hit
 * points, attack and defense, fusion experience, growth type, six element values, a coin value and
 * two skills with their info text. DatabaseUser checks each user weapon against this table through
 * MasterDataWeapon.GetWeaponData, and a user weapon with no matching row fails validation.
 */
namespace Sentai
{
    using UnityEngine;

    /// <summary>
    /// 植神マスターデータ
    /// </summary>
    public class MasterWeapon
    {
        public int id;
        public string name;
        public int jobType;
        public int equipType;
        public int attribute;
        public int rale;
        public int maxLevel;
        public int hitpoint;
        public int maxHitpoint;
        public int attack;
        public int maxAttack;
        public int defense;
        public int maxDefense;
        public int fusionExp;
        public int growthType;
        public int fire;
        public int water;
        public int wind;
        public int earth;
        public int light;
        public int dark;
        public int coin;
        public string skil_1;
        public string skil_2;
        public string skil_1Info;
        public string skil_2Info;
    }
}

/*
 * One experience-table row mapping a type and level to an experience amount.
 */
namespace Sentai
{
    /// <summary>
    /// 植神経験値テーブル
    /// </summary>
    public class MasterWeaponExpTable 
    {
        public int id;
        public int type;
        public int level;
        public int experience;
    }
}

/*
 * Keeps a list of field effects, each built from a type and a unit. Init must run before adding or
 * querying, because the list starts null. GetFieldEffect returns a new filtered list, and
 * CheckDelete drops effects whose unit has 0 HP or less.
 */
using System.Collections.Generic;

namespace Sentai
{
    public class FieldEffectManager
    {
        private List<FieldEffect> fieldEffects;

        private FieldEffectManager()
        {
        }

        public static FieldEffectManager Instance
        {
            get { return Singleton<FieldEffectManager>.Instance; }
        }

        public static void Init()
        {
            Instance.fieldEffects = new List<FieldEffect>();
        }


        public static void AddFieldEffect(FieldEffect.Type type, BattleUnit unit)
        {
            var FieldEffect = new FieldEffect(type, unit);
            Instance.fieldEffects.Add(FieldEffect);
        }


        public static List<FieldEffect> GetFieldEffect(FieldEffect.Type type)
        {
            return Instance.fieldEffects.FindAll(x =>x.type == type );
        }


        public static void Delete()
        {
            Instance.fieldEffects.RemoveAll(x => true);
        }

        public static void CheckDelete()
        {
            Instance.fieldEffects.RemoveAll(x => x.unit.hp <= 0);
        }
    }
}

/*
 * Serializable chain row tying a name, target, quantity, up to three target IDs and a category to
 * a skill ID.
 */
namespace Sentai
{
    [System.Serializable]
    public class MChain
    {
        public int chainId;
        public string name;
        public int target;
        public int quantity;
        public long targetId1;
        public long targetId2;
        public long targetId3;
        public int category;
        public int skillId;
    }
}

/*
 * Serializable gadget row with name, description, rank, card ID and a string list of effect IDs.
 */
namespace Sentai
{
    [System.Serializable]
    public class MVGadget
    {
        public int vgId; 	
        public string name; 
        public string description; 	
        public int vgsId; 
        public int rank; 
        public long cid;
        public string vgEffectIds; 	
    }
}

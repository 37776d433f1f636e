/*
 * Serializable row linking a gadget effect ID to an effect type and five string arguments.
 */
namespace Sentai
{
	[System.Serializable]
	public class MVGadgetEffect {
		public int vgEffectId;
		public int effectId;
		public string effectArg1;
		public string effectArg2;
		public string effectArg3;
		public string effectArg4;
		public string effectArg5;
	}
}

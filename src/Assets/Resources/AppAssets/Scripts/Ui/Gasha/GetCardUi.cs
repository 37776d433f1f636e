/*
 * Plays sounds for the card held in mCard. A rarity voice plays for Rare, Hero and Legend,
 * followed in every case by the flick effect, and the card-back lightning is hidden. mCard must be
 * set before PlayRaritySound, as GetNewCardLoopUi does at the start of each reveal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class GetCardUi : CustomMonoBehaviour 
	{
		[SerializeField]
		private GameObject cardUraLightning;

		public MCard mCard { get; set; }

		public void PlayRaritySound ()
		{
			var rarity = CardModelManager.GetRarity (mCard);
			switch (rarity) {
				case CardModel.Rarity.Rare:
					AtomSoundManager.PlaySe (SeCue.voice_rare);
					break;
				case CardModel.Rarity.Hero:
					AtomSoundManager.PlaySe (SeCue.voice_hero);
					break;
				case CardModel.Rarity.Legend:
					AtomSoundManager.PlaySe (SeCue.voice_legend);
					break;
				default:
					break;
			}

			// Plays for every rarity, after any voice.
			AtomSoundManager.PlaySe (SeCue.battle_flick);
			cardUraLightning.SetActive (false);
		}

		public void PlaySameFsuionSound()
		{
			AtomSoundManager.PlaySe (SeCue.gasha_double);
		}
	}
}

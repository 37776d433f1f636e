/*
 * Shows a deck's card count and HP, looked up from DeckManager by deck id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class DeckData : CustomMonoBehaviour
	{
		[SerializeField]
		private Text totalCardText;
		[SerializeField]
		private Text deckHpText;

		private int id;

		private System.Action selectCallback;

		public void Initialize(int id, System.Action selectCallback)
		{
			this.id = id;
			var cards = DeckManager.GetDeck(id);
			// If no deck exists for the id, the texts are left unchanged and the callback is not
			// stored.
			if (cards == null)
			{
				return;
			}

			int hp = DeckManager.GetDeckHp(id);

			totalCardText.text = cards.Count.ToString();
			deckHpText.text = hp.ToString();

			this.selectCallback = selectCallback;
		}

		public void OnClick()
		{

		}
	}
}

/*
 * Deck-acquired dialog that has only a title, with no card or legendia lists. Initialize sets the
 * title from the deck name and registers the same open-complete handler as AddDeckDialog, which
 * plays a sound and starts whichever of the two deck-get tutorials is not yet flagged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class NonAddDeckDialog : BaseDialogUi
	{
		[SerializeField] private Text titleText = null;

		public void Initialize(string deckName)
		{
			titleText.text = "【" + deckName + "】を獲得しました。";

			// Added with +=, so each Initialize call on the same instance adds one more handler.
			OnDialogOpenComplateEvent += () =>
			{
				AtomSoundManager.PlaySe(SeCue.button_touch);
				if (ServerData.Get<bool>("Tutorial_DeckGet", false) == false)
				{
					ServerData.RequestAddData("Tutorial_DeckGet", true, () => { });
					TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckGet, () => { });
				}
				else if (ServerData.Get<bool>("Tutorial_DeckGet2", false) == false)
				{
					ServerData.RequestAddData("Tutorial_DeckGet2", true, () => { });
					TutorialManager.SetTutorial(TutorialManager.TutorialType.TutorialDeckGet2, () => { });
				}
			};
		}

		public void OnClickOk()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			CloseDialog();
		}
	}
}

/*
 * Dialog that shows a deck level's unlock description. Closing it plays the cancel sound and
 * closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class UnlockingConditionDialog : BaseDialogUi
	{
		[SerializeField]
		private Text UnlockCondition;
		[SerializeField]
		private Button closeButton;

		public void Initialize(MDeckLevelUp deckLvUp)
		{
			UnlockCondition.text = deckLvUp.lvDescription;
		}

		public void onClickClose()
		{
			AtomSoundManager.PlaySe(SeCue.button_cancel);
			CloseDialog();
		}
	}
}

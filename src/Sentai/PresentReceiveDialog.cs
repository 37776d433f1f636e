/*
 * Reports how many presents were received and plays the receive sound once the dialog has finished
 * opening.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class PresentReceiveDialog : BaseDialogUi
	{

		[SerializeField]
		private Text recieveCount;

		public void Initialize(int recieveNum = 1)
		{
			recieveCount.text = recieveNum + "件のプレゼントを受け取りました。";
			OnDialogOpenComplateEvent += OnOpenComplete;
		}

		public void OnClickClose ()
		{
			AtomSoundManager.PlaySe (SeCue.button_touch);
			CloseDialog ();
		}

		private void OnOpenComplete ()
		{
			AtomSoundManager.PlaySe (SeCue.present_recieve);
		}

	}

}

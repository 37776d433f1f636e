/*
 * On retire, closes the dialog, resumes from pause through the battle UI, then switches to the
 * game-over sequence.
 */
using UnityEngine;

namespace Sentai
{
    public class RetireDialog : BaseDialogUi
    {
		[SerializeField]
		private BattleUiControl uiControll = null;

		public void onClickRetire()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			CloseDialog();
			uiControll.OnPauseResumeButton();
			SequenceManager.ToGameOverSequence(BattleRequest.Flag.BATTLE_GAME_OVER);
		}
	}
}

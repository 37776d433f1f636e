/*
 * A confirmation dialog that asks whether to play a movie. The play button raises
 * onClickButtonPlayEvent and the cancel button doesn't; both play a sound and close the dialog.
 */
using System;
using UnityEngine;
using Sentai;

/// <summary>
/// 動画を再生するかどうか聞くダイアログ.
/// </summary>
public class AskPlayMovieDialogUi : BaseDialogUi
{
    public event Action onClickButtonPlayEvent;

    /// <summary>
    /// 再生ボタンを押した時.
    /// </summary>
    public void onClickPlay()
    {
        AtomSoundManager.PlaySe(SeCue.button_touch);
        if(onClickButtonPlayEvent != null)
        {
            // Subscribers run before the dialog closes.
            this.onClickButtonPlayEvent();
        }
        CloseDialog();
    }

    /// <summary>
    /// キャンセルボタンを押した時.
    /// </summary>
    public void onClickCancel()
    {
        AtomSoundManager.PlaySe(SeCue.button_cancel);

        CloseDialog();
    }
}

/*
 * Shows and hides a confirmation dialog by playing the uTweenScale on survivalDialogObject forward
 * to open it and in reverse to close it. A callback runs only once the closing tween finishes. OK
 * and back presses both close the dialog, and then raise OnClickOkEvent or OnClickBackEvent, so
 * subscribers act after the closing animation ends. Each open or close adds a one-shot onFinished
 * listener that removes the tween's code-added listeners when it fires, so listeners from earlier
 * plays do not pile up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    /// <summary>
    /// [SurvivalDialog]
    /// サバイバルダイアログクラス
    /// </summary>
    public class SurvivalDialog : CustomMonoBehaviour
    {
        [SerializeField]
        GameObject survivalDialogObject;

        [SerializeField]
        Button okButton;

        [SerializeField]
        Button backButton;

        [SerializeField]
        GameObject hintObject;

        [SerializeField]
        Text hintText;

        [SerializeField]
        Text confirmText;

        public event Action OnClickOkEvent;

        public event Action OnClickBackEvent;

        public void OnClickOk()
        {
            // The event's current delegate is captured here, so handlers added or removed before
            // the tween ends do not change what runs on close.
            Action callback = null;
            if (OnClickOkEvent != null)callback = OnClickOkEvent;
            SetActiveSurvivalDialog(false, callback);
        }

        public void OnClickBack()
        {
            Action callback = null;
            if (OnClickBackEvent != null) callback = OnClickBackEvent;
            SetActiveSurvivalDialog(false, callback);
        }

        public void SetActiveSurvivalDialog(bool active, Action callback = null)
        {
            uTweenScale scale = survivalDialogObject.GetComponent<uTweenScale>();
            if (active)
            {
                scale.onFinished.AddListener(delegate {
                    scale.onFinished.RemoveAllListeners();
                });
                scale.enabled = true;
                scale.Play(PlayDirection.Forward);
            }
            else
            {
                scale.onFinished.AddListener(delegate {
                    if(callback != null)callback();
                    scale.onFinished.RemoveAllListeners();
                });
                scale.Play(PlayDirection.Reverse);
            }
        }

        /// <summary>
        /// Sets the confirmation text and the optional hint before tweening; a null hint hides the
        /// hint object. Closing through this overload raises OnClickBackEvent instead of taking a
        /// callback.
        /// </summary>
        public void SetActiveSurvivalDialog(bool active, string confirm, string hint = null)
        {
            if (hint != null)
            {
                hintText.text = hint;
                hintObject.SetActive(true);
            }
            else
            {
                hintObject.SetActive(false);
            }
            confirmText.text = confirm;

            uTweenScale scale = survivalDialogObject.GetComponent<uTweenScale>();
            if (active)
            {
                scale.onFinished.AddListener(delegate {
                    scale.onFinished.RemoveAllListeners();
                });
                scale.enabled = true;
                scale.Play(PlayDirection.Forward);
            }
            else
            {
                scale.onFinished.AddListener(delegate {
                    if(OnClickBackEvent != null)OnClickBackEvent();
                    scale.onFinished.RemoveAllListeners();
                });
                scale.Play(PlayDirection.Reverse);
            }
        }

        /// <summary>
        /// Reverses the tween with its duration set to zero, and puts the stored duration back
        /// right after Play returns, so later opens use it again; the OnClickBackEvent handlers run
        /// from onFinished, as on a normal close.
        /// </summary>
        public void FastClose()
        {
            uTweenScale scale = survivalDialogObject.GetComponent<uTweenScale>();
            float currentDuration = scale.duration;
            scale.duration = 0;
            scale.onFinished.AddListener(delegate {
                if(OnClickBackEvent != null)OnClickBackEvent();
                scale.onFinished.RemoveAllListeners();
            });
            scale.Play(PlayDirection.Reverse);
            scale.duration = currentDuration;
        }
    }
}

/*
 * Runs the startup dialogs. After the fade-in and the master data step, it shows the
 * terms-of-service dialog on a first launch, then the paid content caution dialog, and loads the
 * title scene once the caution dialog has closed. The steps are chained through tween finish
 * callbacks, each of which reads its tween's factor: 0 means a reverse or fade-out has ended, so
 * the next step runs. isClosePCCDialog makes sure the caution dialog closes only once.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using uTools;

namespace Sentai
{
    /// <summary>
    /// 利用規約ダイアログ
    /// 
    /// </summary>
    public class TermsOfService : CustomMonoBehaviour
    {
        [SerializeField]
        private GameObject   goDialog;
        [SerializeField]
        private uTweenAlpha  tweenAlpha;
        [SerializeField]
        private uTweenScale  tweenScaleTOS;
        [SerializeField]
        private WindowAnimation  tweenScalePCC;
        [SerializeField]
        private GameObject   screenCoverPCCButton;
        private bool         isClosePCCDialog;

        [SerializeField]
        private string urlTOS = "http://cdn.example/terms/tos_ios.html";

        [SerializeField]
        private float autoCloseTime = 2f;

        private void Start()
        {
            AtomSoundManager.AddBgm(BgmCueSheet.Startup, false);
            AtomSoundManager.LoadSe(SeCueSheet.Startup, false);
            FadeManager.FadeIn();
            StartCoroutine(OpenDialog());
        }

        private IEnumerator OpenDialog()
        {
            // Waits until the fade started in Start has finished before touching data or dialogs.
            while (FadeManager.Fading)
            {
                yield return null;
            }

            Restart restart = Data.Load(Data.Key.RESTART_STATE, new Restart(0));
            // If the stored restart state is not None and the stage id is positive, master data
            // goes through InitializeMasterData rather than RequestMasterUpdate. Both paths end in
            // DisplayDialog.
            if (restart.state != RestartState.None && 0 < restart.stageId)
            {
                MasterData.InitializeMasterData(delegate ()
                {
                    DisplayDialog();
                });
                yield break;
            }

            MasterData.RequestMasterUpdate(delegate ()
            {
                DisplayDialog();
            });
        }

        private void DisplayDialog()
        {
            StartCoroutine(DisplayDialogCoroutine());
        }

        private IEnumerator DisplayDialogCoroutine()
        {
            yield return new WaitForSeconds(0.5f);

            // A first launch gets the terms dialog, whose close leads to the caution dialog; any
            // later launch goes straight to the caution dialog.
            if (IsFirstStart()) OpenTermsOfServiceDialog();
            else                OpenPaidContentCautionDialog();
        }

        //初回起動かどうか
        private bool IsFirstStart()
        {
            // Counts as a first launch only when no UID is stored (default -1) and the stored UUID
            // is null or empty.
            return (Data.Load(Data.Key.UID, -1) == -1 && string.IsNullOrEmpty(Data.Load(Data.Key.UUID, "")));
        }

        // 利用規約ダイアログを開く
        private void OpenTermsOfServiceDialog()
        {
            goDialog.SetActive(true);
            tweenScaleTOS.enabled = true;
            tweenScaleTOS.Play(PlayDirection.Forward);
            tweenAlpha.enabled = true;
            tweenAlpha.Play(PlayDirection.Forward);
        }

        // 利用規約ダイアログを閉じる
        private void CloseTermsOfServiceDialog()
        {
            tweenScaleTOS.Play(PlayDirection.Reverse);
        }

        //利用規約ダイアログのボタン
        public void OnClickedTOS()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);

            MExternalConst data = MasterDataExternalConst.GetExternalConstData("利用規約_AND");
            WebViewManager.OpenWebView("Tos.html", data.value);

            Debug.Log("【利用規約】");
        }

        //利用規約ダイアログの「同意する」ボタン
        public void OnClickedUseStart()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            CloseTermsOfServiceDialog();
        }

        //利用規約ダイアログの閉じる演出終了時
        public void OnFinishedTweenScaleTOS()
        {
            // factor 0 means the scale tween has played back in reverse, which follows only the
            // agree button, so the caution dialog comes next.
            if(tweenScaleTOS.factor == 0)
            {
                OpenPaidContentCautionDialog();
            }
        }

        //有料コンテンツに関する注意ダイアログを開く
        private void OpenPaidContentCautionDialog()
        {            
            goDialog.SetActive(true);

            tweenScalePCC.enabled = true;
            tweenScalePCC.fadein(OnFinishedTweenScalePCC);

            // The alpha tween starts only if it is still at 0, which is the case when the terms
            // dialog was skipped; after the terms dialog it is already faded in.
            if (tweenAlpha.factor == 0)
            {
                tweenAlpha.enabled = true;
                tweenAlpha.Play(PlayDirection.Forward);
            }
        }

        //有料コンテンツに関する注意ダイアログを閉じる
        private void ClosePaidContentCautionDialog()
        {
            screenCoverPCCButton.SetActive(false);

            tweenScalePCC.fadeout(OnFinishedTweenScalePCC);
            tweenAlpha.Play(PlayDirection.Reverse);
        }

        //有料コンテンツに関する注意ダイアログのボタン
        public void OnClickedPCC()
        {
            // The flag stops a second tap from replaying the close tweens and sound.
            if (!isClosePCCDialog)
            {
                AtomSoundManager.PlaySe(SeCue.button_touch);
                ClosePaidContentCautionDialog();
                isClosePCCDialog = true;
            }
        }

        //有料コンテンツに関する注意ダイアログの演出終了時
        public void OnFinishedTweenScalePCC()
        {
            // factor 0 marks the end of the fade-out, so the scene changes. Any other value is the
            // end of the fade-in, when the cover button is shown to take the closing tap.
            if(tweenScalePCC.factor == 0)
            {
                SceneChangeManager.SceneChange(SceneID.TermsOfService, SceneID.Title);
            }
            else
            {
                screenCoverPCCButton.SetActive(true);
            }
        }

        private IEnumerator autoCloseWait()
        {
            // Closes the caution dialog after autoCloseTime seconds unless a tap closed it first,
            // using the same flag as OnClickedPCC.
            yield return new WaitForSeconds(autoCloseTime);
            if (!isClosePCCDialog)
            {
                ClosePaidContentCautionDialog();
                isClosePCCDialog = true;
            }
        }

        //ダイアログのアルファ消す演出終了時にダイアログ非表示
        public void OnFinishedTweenAlpha()
        {
            if (tweenAlpha.factor == 0)
            {
                goDialog.SetActive(false);
            }
        }
    }

}

/*
 * Scene initializer for the receive history screen. Initialize loads the present records and waits
 * for them before ReceiveHistoryUi builds the list. OnStart plays the window animation and allows
 * back-key handling. OnClickClose, subscribed to the UI close event while enabled, plays the
 * cancel sound and changes to the Present scene.
 */
using UnityEngine;
using System.Collections;

namespace Sentai
{
    public class ReceiveHistoryManager : SingletonMonoBehaviour<ReceiveHistoryManager>,SceneInitializer
    {

        [SerializeField]
        private ReceiveHistoryUi ui;

        [SerializeField]
        private WindowTweenUi windowTweenUi;
        private bool backKeyStart;
        private bool isPushBackKey;

        IEnumerator SceneInitializer.Initialize()
        {
            backKeyStart = false;

            bool isLoading = true;
            // The pack's completion callback is what ends the wait loop below, so ui.Initialize
            // only reads PlayerManager.PresentList after the request has finished.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { isLoading = false; });
            PlayerManager.LoadPresentRecord(pack);
            Api.StartReqeustQueuePack(pack);

            // SE読み込み
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);

            while (isLoading)
            {
                yield return 0;
            }

            ui.Initialize();
        }

        IEnumerator SceneInitializer.OnStart()
        {
            backKeyStart = true;
            windowTweenUi.WindowTween();
            yield break;
        }

        private void Update()
        {
        }

        /// <summary>
        /// Edge-triggered: holding Escape closes only once, because isPushBackKey is cleared only
        /// after the key is released. Input is ignored before OnStart and while a system dialog is
        /// open.
        /// </summary>
        private void BackKeyInput()
        {
            if (!backKeyStart)
            {
                return;
            }

            if (SystemDialog.IsOpen)
            {
                return;
            }

            if (Input.GetKey(KeyCode.Escape))
            {
                if (!isPushBackKey)
                {
                    OnClickClose();
                    isPushBackKey = true;
                }
            }
            else
            {
                isPushBackKey = false;
            }
        }

        private void OnEnable()
        {
            ui.OnClickCloseEvent += OnClickClose;
        }

        private void OnDisable()
        {
            ui.OnClickCloseEvent -= OnClickClose;
        }

        private void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            SceneChangeManager.SceneChange(SceneID.ReceiveHistory, SceneID.Present);
        }

    }
}

/*
 * Drives the wars top screen. Initialize first fetches the open events if WarsManager has none
 * yet, yielding each frame until the request completes. It then shows only the mode buttons whose
 * stage type has an open chapter, loads the common sound effects and starts the home BGM. Each
 * click handler plays a sound, records the choice on SceneChangeManager and changes scene.
 */
using System.Collections;
using UnityEngine;

namespace Sentai
{
    /// <summary>
    /// 戦いTOP画面。開催中のイベントがある区分を選んでステージ選択へ
    /// </summary>
    public class WarsTopManager : SingletonMonoBehaviour<WarsTopManager>, SceneInitializer
    {
        [SerializeField]
        private GameObject storyButton;

        [SerializeField]
        private GameObject eventButton;

        [SerializeField]
        private GameObject kirisakuButton;

        [SerializeField]
        private GameObject dojoButton;

        IEnumerator SceneInitializer.Initialize()
        {
            if (!WarsManager.AnyEventDto())
            {
                // isComplete is set only by the request's success callback, so the buttons below
                // are set from loaded event data.
                bool isComplete = false;
                WarsManager.RequestShowEvent(delegate
                {
                    isComplete = true;
                });
                while (!isComplete)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // Open times are checked once here, so a button can stay visible after its chapter
            // closes; OnClickMode therefore checks again.
            storyButton.SetActive(IsOpen(Stage.Type.STORY));
            eventButton.SetActive(IsOpen(Stage.Type.EVENT));
            kirisakuButton.SetActive(IsOpen(Stage.Type.KIRISAKU));
            dojoButton.SetActive(IsOpen(Stage.Type.DOJO));

            AtomSoundManager.LoadSe(SeCueSheet.Common, true);
            SceneChangeManager.PlayBgm(BgmID.Home);
        }

        IEnumerator SceneInitializer.OnStart()
        {
            yield break;
        }

        private static bool IsOpen(Stage.Type mode)
        {
            return WarsManager.GetOpenChapterFromMode(mode).Count > 0;
        }

        /// <summary>
        /// 区分ボタン押下時(ボタンの引数はStage.Type)
        /// </summary>
        public void OnClickMode(int mode)
        {
            // The int is the Stage.Type passed by the scene's button. A mode whose chapters have
            // all closed since the screen opened is ignored, with no sound.
            if (!IsOpen((Stage.Type)mode))
            {
                return;
            }
            AtomSoundManager.PlaySe(SeCue.button_touch);
            SceneChangeManager.selectWarsPattern = (Stage.Type)mode;
            // The chapter selection is reset to -1 instead of carrying over a chapter from an
            // earlier visit.
            SceneChangeManager.selectChapterId = -1;
            SceneChangeManager.SceneChange(SceneID.WarsTop, SceneID.StageSelect);
        }

        /// <summary>
        /// サバイバルボタン押下時
        /// </summary>
        public void OnClickSurvival()
        {
            AtomSoundManager.PlaySe(SeCue.button_touch);
            SceneChangeManager.SceneChange(SceneID.WarsTop, SceneID.SurvivalTop);
        }

        public void OnClickBack()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);
            // Leaving for home clears the wars pattern to No.
            SceneChangeManager.selectWarsPattern = SceneChangeManager.WarsPattern.No;
            SceneChangeManager.SceneChange(SceneID.WarsTop, SceneID.Home);
        }
    }
}

/*
 * Connects the friend home screen's UI events to scene changes: the deck button opens DeckBrowse,
 * and close plays the cancel sound and returns to the Friend scene.
 */
namespace Sentai
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class FriendHomeManager : SingletonMonoBehaviour<FriendHomeManager>
    {
        /// <summary>
        /// Shared by all instances; the getter pops, so each read consumes one pushed scene, and
        /// reading an empty stack throws InvalidOperationException.
        /// </summary>
        private static Stack<SceneID> backSceneId = new Stack<SceneID>();

        public static SceneID BackSceneId
        {
            get
            {
                return backSceneId.Pop();
            }
            set
            {
                backSceneId.Push(value);
            }
        }

        [SerializeField]
        private FriendHomeUi ui;

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Subscribing on enable and removing on disable keeps a single handler per event across
        /// re-enables.
        /// </summary>
        private void OnEnable()
        {
            ui.OnClickDeckEvent += OnClickDeck;
            ui.OnClickCloseEvent += OnClickClose;
        }

        private void OnDisable()
        {
            ui.OnClickDeckEvent -= OnClickDeck;
            ui.OnClickCloseEvent -= OnClickClose;
        }
        public void Initialize()
        {
            ui.Initialize();
        }

        void OnClickDeck()
        {
            SceneChangeManager.SceneChange(SceneID.FriendHome, SceneID.DeckBrowse);
        }

        void OnClickClose()
        {
            AtomSoundManager.PlaySe(SeCue.button_cancel);

            // 遷移
            SceneChangeManager.SceneChange(SceneID.FriendHome, SceneID.Friend);
        }
    }
}

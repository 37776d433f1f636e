/*
 * Shows the game over and time up overlays and passes their outcomes out through callbacks and
 * events. GameOverOpen dims the screen and pops the game over image. When the image finishes, it
 * pulses a light, shows buttons after two seconds and calls the open callback. TimeUpOpen uses a
 * clear overlay and no buttons, and its tween finish calls only the open callback. A click closes
 * the overlay only after SetClickClose arms it. The retry and back handlers only raise their
 * events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using uTools;

namespace Sentai
{
    public class GameOverUi : CustomMonoBehaviour, IPointerClickHandler
    {
        public event System.Action OnClickRetryEvent;
        public event System.Action OnClickBackEvent;

        [SerializeField]
        private Image gameOver;
        [SerializeField]
        private Image light;
        [SerializeField]
        private Image timeUp;
        [SerializeField]
        private GameObject buttons;

        private bool isClickClose;

        private System.Action onOpenCallback;
        private System.Action onCloseCallback;

        /// <summary>
        /// The finish listener removes itself after running, so reopening doesn't run the light,
        /// buttons and callback twice. The overlay is black at alpha 160/255.
        /// </summary>
        public void GameOverOpen(System.Action openCallback = null)
        {
            onOpenCallback = openCallback;
            gameObject.GetComponent<Image>().color = new Color(0f,0f,0f,160f/255f);
            timeUp.gameObject.SetActive(false);
            gameObject.SetActive(true);
            var tweenScale = gameOver.GetComponent<uTweenScale>();
            var tweenAlpha = light.GetComponent<uTweenAlpha>();
            tweenScale.onFinished.AddListener(delegate ()
            {
                light.gameObject.SetActive(true);
                tweenAlpha.enabled = true;
                tweenAlpha.Play(uTools.PlayDirection.Forward);
                StartCoroutine(ButtonOpen());
                OnOpen();
                tweenScale.onFinished.RemoveAllListeners();
            });
            gameOver.gameObject.SetActive(true);
            tweenScale.enabled = true;
            tweenScale.Play(uTools.PlayDirection.Forward);
        }

        /// <summary>
        /// Hides the buttons and uses a fully transparent overlay. The screen blocks input behind
        /// it without darkening it.
        /// </summary>
        public void TimeUpOpen(System.Action openCallback = null)
        {
            buttons.SetActive(false);
            onOpenCallback = openCallback;
            gameObject.GetComponent<Image>().color = Color.clear;
            gameObject.SetActive(true);
            var tweenScale = timeUp.GetComponent<uTweenScale>();
            tweenScale.onFinished.AddListener(delegate ()
            {
                OnOpen();
                tweenScale.onFinished.RemoveAllListeners();
            });
            timeUp.gameObject.SetActive(true);
            tweenScale.enabled = true;
            tweenScale.Play(uTools.PlayDirection.Forward);
        }

        private IEnumerator ButtonOpen()
        {
            yield return new WaitForSeconds(2f);
            buttons.SetActive(true);
        }

        /// <summary>
        /// The next click runs closeCallback once and then disarms, so later clicks do nothing
        /// until this is called again.
        /// </summary>
        public void SetClickClose(System.Action closeCallback = null)
        {
            isClickClose = true;
            onCloseCallback = closeCallback;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (isClickClose)
            {
                // Only the time up image is hidden here. The overlay stays active, and closing it
                // is left to the callback.
                timeUp.gameObject.SetActive(false);
                OnClose();
                isClickClose = false;
            }
        }

        public void OnOpen()
        {
            if (onOpenCallback != null)
            {
                onOpenCallback();
            }
        }

        public void OnClose()
        {
            if (onCloseCallback != null)
            {
                onCloseCallback();
            }
        }

        public void OnClickRetry()
        {
            if (OnClickRetryEvent != null)
            {
                OnClickRetryEvent();
            }
        }

        public void OnClickBack()
        {
            if (OnClickBackEvent != null)
            {
                OnClickBackEvent();
            }
        }
    }
}

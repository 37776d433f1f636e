/*
 * Shows a dismissable panel that hides itself on any click on it and reports each hide to an
 * optional callback supplied by Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sentai
{
    public class VictoryTresureBoxUi : CustomMonoBehaviour, IPointerClickHandler
    {
        private Action closeEvent;

        public void Initialize(Action setEvent = null)
        {
            this.closeEvent = setEvent;
            SetActive(true);
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
            // The callback runs on every hide, including repeated SetActive(false) calls, but
            // never on show.
            if (closeEvent != null && active == false)
            {
                closeEvent();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            SetActive(false);
        }
    }

}

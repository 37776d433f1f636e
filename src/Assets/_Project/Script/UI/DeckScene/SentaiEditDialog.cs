/*
 * Dialog for one sentai slot in the deck. Setting SentaiId also replaces the logo image with the
 * one for that id, and the remove and card buttons call their callbacks only when they are
 * assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class SentaiEditDialog : BaseDialogUi
    {
        [SerializeField]
        private Image sentaiLogo;

        private int sentaiId;

        public Action OnClickSentaiRemoveEvent;
        public Action OnClickSentaiCardEvent;

        public int SentaiId
        {
            get { return sentaiId; }
            set
            {
                sentaiId = value;
                sentaiLogo.sprite = SentaiLogoManager.GetSentaiLogo(sentaiId);
            }
        }

        public void OnClickSentaiRemove()
        {
            if (OnClickSentaiRemoveEvent != null)
                OnClickSentaiRemoveEvent();
        }

        public void OnClickSentaiCard()
        {
            if (OnClickSentaiCardEvent != null)
                OnClickSentaiCardEvent();
        }
    }
}

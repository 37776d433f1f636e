/*
 * Dialog with three child panels: Initialize shows only the pack panel, the purchase button is
 * passed on to any OnClickPurchaseEvent subscribers, and the close button closes the dialog
 * through the base class.
 */
using System;
using UnityEngine;

namespace Sentai
{
    public class PurchaseDialogUi : BaseDialogUi
    {
        public event Action OnClickPurchaseEvent;

        [SerializeField]
        private GameObject ProductPack;

        [SerializeField]
        private GameObject ProductSingle;

        [SerializeField]
        private GameObject AskToBuy;

        /// <summary>
        /// Resets the panels to the pack view; the single-product and ask-to-buy panels stay hidden
        /// until other code activates them.
        /// </summary>
        public void Initialize()
        {
            ProductPack.SetActive(true);
            ProductSingle.SetActive(false);
            AskToBuy.SetActive(false);
        }

        public void OnClickPurchase()
        {
            //確認ダイアログ表示
            if (null != OnClickPurchaseEvent)
            {
                OnClickPurchaseEvent();
            }
        }

        public void OnClickClose()
        {
            CloseDialog();
        }
    }
}

/*
 * Review request dialog: consent opens the store page from an external text constant, with a
 * built-in default, then closes; refusal only closes.
 */
using UnityEngine;

namespace Sentai
{
    public class GashaReviewDialogUi : BaseDialogUi
    {
        public void OnClickConsent()
        {
            Application.OpenURL(TextManager.GetExternalConstText("GOOGLE_PLAY_URL", "market://details?id=com.example.cardgame"));
            CloseDialog();
        }

        public void OnClickRefusal()
        {
            CloseDialog();
        }
    }
}

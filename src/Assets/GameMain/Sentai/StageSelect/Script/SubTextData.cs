/*
 * Fills one explanation row from an event text entry: it shows the item icon when the entry has an
 * id, then sets the description text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class SubTextData : CustomMonoBehaviour
    {
        [SerializeField]
        private Image itemIcon;

        [SerializeField]
        private Text descriptionText;

        public void Initialize(EventTextDto eventtext)
        {
            // An id of 0 or below hides the icon.
            if (eventtext.id > 0)
            {
                itemIcon.sprite = IconManager.GetItemIcon(IconManager.smallIconTextureAssetPath(eventtext.type, eventtext.id));
            }
            else
            {
                itemIcon.gameObject.SetActive(false);
            }
            descriptionText.text = eventtext.text;
        }
    }
}

/*
 * Fills one gasha play button from a draw info: the cost item icon, the cost quantity and the
 * number of draws.
 */
using Sentai;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class GashaPlayButtonData : CustomMonoBehaviour
    {
    	[SerializeField] private Image costImage;
    	[SerializeField] private Text costCount;
    	[SerializeField] private Text playableNum;

        public void Initialize(GashaDrawInfoDto drawInfo)
        {
            costImage.sprite = IconManager.GetItemIcon(IconManager.largeIconTextureAssetPath(drawInfo.valueType,drawInfo.valueId));
            // Hides the icon when no sprite is found for the item.
            costImage.gameObject.SetActive(costImage.sprite != null);

            costCount.text = drawInfo.valueQuantity.ToString();
            playableNum.text = drawInfo.drawableQuantity.ToString() + "回引く";
		}
    }
}

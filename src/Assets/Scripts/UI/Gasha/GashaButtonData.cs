/*
 * Sets up one gasha selection button: its banner, a "new" badge, and how many times the player can
 * pay for the first draw option with what they hold.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai {
public class GashaButtonData : CustomMonoBehaviour {
    [SerializeField]
    private Image GashaImage;
    [SerializeField]
    private Text Num;
    [SerializeField]
    private GameObject newIcon;

    public void Initialize(GashaInfoDto gashaInfo, int showGashaId) {
        // The server stores the gsid under a per-gasha key. The default of -1 never matches, so a
        // gasha never seen before shows the badge.
        var gsid = ServerData.Get<int>("gasha_gsid_" + gashaInfo.gsid, -1);
        var isNew = !(gsid == gashaInfo.gsid);
        newIcon.SetActive(isNew);
        // Only the first draw option decides the shown count.
        var result = getDrawableCount(gashaInfo.listGashaDrawInfoDto [0]);
        GashaImage.sprite = GashaLogoManager.GetGashaBanner(GashaLogoManager.gashaButtonIconTextureAssetPath(gashaInfo.gsid));
        // The image is hidden when no banner sprite is found.
        GashaImage.gameObject.SetActive(GashaImage.sprite != null);
        // Counts of 100 or more show "99" in a pink tint. For example, 250 shows as "99".
        if (result < 100) {
            Num.text = result.ToString();
        } else {
            Num.text = "99";
            Num.color = new Color(251f / 255f, 168f / 255f, 239f / 255f);
        }
    }

    public void turnOffNewIcon() {
        newIcon.SetActive(false);
    }

    public bool isNewItem() {
        return newIcon.activeSelf;
    }

    /// <summary>
    /// Integer division of the held gems or items by the draw cost: 350 gems at 150 each gives 2.
    /// Other value types count as 0, and a zero cost returns 1.
    /// </summary>
    private int getDrawableCount(GashaDrawInfoDto gashaDrawInfo) {

        var targetItemCount = 0;
        switch (gashaDrawInfo.valueType) {
        case MasterDataDefineLabel.ItemType.GEM:
            targetItemCount = PlayerManager.UserInfo.gemQuantity;
            break;
        case MasterDataDefineLabel.ItemType.ITEM:
            var itemCount = 0;
            if (PlayerManager.IsItem(gashaDrawInfo.valueId)) {
                itemCount = PlayerManager.GetItemCount(gashaDrawInfo.valueId);
            }
            targetItemCount = itemCount;
            break;
        }
        var drawableCount = gashaDrawInfo.valueQuantity;

        // おそらく自分のデータ以外で、値段考慮なしのガシャを初回にして、ガシャを表示してしまうのをケア
        if (drawableCount == 0) {
            return 1;
        }
        return targetItemCount / drawableCount;
    }
}
}//namespace Sentai

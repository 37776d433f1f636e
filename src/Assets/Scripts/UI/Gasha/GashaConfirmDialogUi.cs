/*
 * Confirms a gasha draw. It shows the cost icon, the description and how much of the cost currency
 * the player holds. On start it records the draw id on GashaUi, raises the start event, then
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai {
public class GashaConfirmDialogUi : BaseDialogUi {
    [SerializeField]
    private GashaUi ui;
    [SerializeField]
    private Text quantityText;
    [SerializeField]
    private Text lastConfirmText;
    [SerializeField]
    private Button runGashaButton;
    [SerializeField]
    private Image CostIcon;

    public event System.Action OnclickGashaStartEvent;
    private GashaDrawInfoDto GashaDrawInfo;
    private int gdid;

    public void Initialize(GashaDrawInfoDto gashaDrawInfo, string name) {
        GashaDrawInfo = gashaDrawInfo;
        gdid = gashaDrawInfo.gdid;
        // The icon is hidden when no sprite exists for the cost type and id.
        CostIcon.sprite = IconManager.GetItemIcon(IconManager.largeIconTextureAssetPath(GashaDrawInfo.valueType, gashaDrawInfo.valueId));
        CostIcon.gameObject.SetActive(CostIcon.sprite != null);
        lastConfirmText.text = gashaDrawInfo.description;
        // For value types other than gems and items, quantityText keeps its previous text.
        switch (gashaDrawInfo.valueType) {
        case MasterDataDefineLabel.ItemType.GEM:
            quantityText.text = "所持数：" + PlayerManager.UserInfo.gemQuantity;
            break;
        case MasterDataDefineLabel.ItemType.ITEM:
            var itemCount = 0;

            if (PlayerManager.IsItem(gashaDrawInfo.valueId)) {
                itemCount = PlayerManager.GetItemCount(gashaDrawInfo.valueId);
            }

            quantityText.text = "所持数：" + itemCount;

            break;
        }
    }

    public void OnClickGashaStart() {
        // The id is written before the event fires, so a listener can read
        // GashaUi.selectGashaDrawId.
        ui.selectGashaDrawId = gdid;

        if (OnclickGashaStartEvent != null) {
            OnclickGashaStartEvent();
        }

        CloseDialog();
        AtomSoundManager.PlaySe(SeCue.button_touch);
    }
    public void OnClickCloseDialog() {
        CloseDialog();
        AtomSoundManager.PlaySe(SeCue.button_cancel);
    }
}
}

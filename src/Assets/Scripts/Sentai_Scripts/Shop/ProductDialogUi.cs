/*
 * Fills the purchase confirmation dialog for one ShopItemData and relays the purchase button.
 * Goods paid with an in-game currency show that currency's name, icon and owned amount, plus a
 * limited-stock note when a limit entry exists. Billing products show a store price instead.
 * itemData is stored first so purchase listeners can read the chosen item through ItemData.
 */
using UnityEngine;
using UnityEngine.UI;
using System;



namespace Sentai
{
    public class ProductDialogUi : BaseDialogUi
    {

        [SerializeField]
        private Text productName;
        [SerializeField]
        private Text productDescription;
        [SerializeField]
        private Image itemIcon;

        [SerializeField]
        private Text infoText;
        [SerializeField]
        private Text usePriceText;
        [SerializeField]
        private Image usePriceIcon;
        [SerializeField]
        private Button purchaseButton;

        [SerializeField]
        private Text RemainingText;

        private ShopItemData itemData;

        public ShopItemData ItemData
        {
            get { { return itemData; } }
        }

        public event Action OnClickPurchaseEvent;

        /// <summary>
        /// Wraps the texture ResourceManager returns for the path in a sprite that covers the whole
        /// image with a centered pivot. It returns null when no texture comes back, which leaves
        /// the Image without a sprite.
        /// </summary>
        private Sprite GetCreateSprite(string path)
        {
            Sprite sprite = null;
            Texture2D tex = ResourceManager.GetAsset<Texture2D>(path);
            if(tex != null)
            {
                sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            return sprite;
        }

        public void Initialize(ShopItemData data)
        {
            itemData = data;

            if (data.IsGoods())
            {
                // Only gj[0].type is read, to choose the icon. cj supplies the cost type, id and
                // quantity, and rj only switches the stock note on or off.
                ShopItemManager.ItemJson[] gj = data.GoodsJson;
                ShopItemManager.ItemJson cj = data.ValueJson;

                ShopItemManager.ItemJson rj = data.LimitJson;
                int useValue = 0;
                string useValueName = string.Empty;

                // ITEM cost uses the item master name, its icon and the owned count. GEM and PGEM
                // share the gem icon with id 0 but show the free and paid gem counts respectively.
                // Any other type leaves the name empty, the count 0 and the icon unchanged.
                if (cj.type.Equals("ITEM"))
                {
                    useValueName = MasterDataItem.GetItemData(cj.id).name;
                    usePriceIcon.sprite = GetCreateSprite(IconManager.smallIconTextureAssetPath("ITEM", cj.id));
                    useValue = PlayerManager.GetItemCount(cj.id);
                }
                else if (cj.type.Equals("GEM"))
                {
                    useValueName = TextManager.GetExternalConstText("ShopVGemName","Vジェム");
                    usePriceIcon.sprite = GetCreateSprite(IconManager.smallIconTextureAssetPath("GEM", 0));
                    useValue = PlayerManager.UserGem.gemQuantity;
                }
                else if (cj.type.Equals("PGEM"))
                {
                    useValueName = TextManager.GetExternalConstText("ShopPVGemName","有償Vジェム");
                    usePriceIcon.sprite = GetCreateSprite(IconManager.smallIconTextureAssetPath("GEM", 0));
                    useValue = PlayerManager.UserGem.payGemQuantity;
                }


                productName.text = data.Goods.name;
                productDescription.text = data.Goods.description;


                // Only an ITEM reward shows an icon. CARD and LGD hide it, and other types leave
                // its state as it was.
                if (string.Equals(gj[0].type, "ITEM"))
                {
                    itemIcon.sprite = data.GetSmallIcon();
                    itemIcon.gameObject.SetActive(true);
                }
                else if (string.Equals(gj[0].type, "CARD"))
                {
                    itemIcon.gameObject.SetActive(false);
                }
                else if (string.Equals(gj[0].type, "LGD"))
                {
                    itemIcon.gameObject.SetActive(false);
                }


                usePriceText.text = TextManager.GetExternalConstText("ShopUseItem","所持数：") + useValue.ToString();


                // Example: a cost of 3 of an item named Ticket gives 【Ticket】を3 followed by the
                // PurchaseValueCheck text.
                infoText.text = "【" + useValueName+ "】を" + cj.quantity + TextManager.GetExternalConstText("PurchaseValueCheck","個消費して購入します");


                if (rj != null)
                {
                    // The number shown comes from data.Goods.remainingGoods, not from rj.
                    RemainingText.text = "※" + data.Goods.remainingGoods + "個限定！";
                    RemainingText.gameObject.SetActive(true);
                }else
                {
                    RemainingText.gameObject.SetActive(false);
                }
                usePriceIcon.gameObject.SetActive(true);
            }
            else if (data.IsBilling())
            {
                productName.text = data.Billing.productName;
                productDescription.text = data.Billing.productDesc;
                itemIcon.sprite = data.GetIcon();

                // The store-formatted price for the platform product id is used when available; a
                // null from BillingManager falls back to ￥ plus the master price.
                string productPrice = BillingManager.GetProductPrice(data.Billing.platformProductId);
                if(productPrice != null)
                {
                    usePriceText.text = productPrice;
                }
                else
                {
                    usePriceText.text = "￥" + data.Billing.price;
                }


                infoText.text = TextManager.GetExternalConstText("BillingCheckText","以下の金額で購入します");

                // Billing hides the currency icon and the stock note. Data that is neither goods
                // nor billing only updates itemData.
                usePriceIcon.gameObject.SetActive(false);
                RemainingText.gameObject.SetActive(false);
            }
        }
        

        /// <summary>
        /// Listeners are raised before the tap sound plays, and the dialog stays open.
        /// </summary>
        public void OnClickPurchase()
        {
            if (OnClickPurchaseEvent != null)
            {
                OnClickPurchaseEvent();
            }

            AtomSoundManager.PlaySe(SeCue.button_touch);
        }

        public void OnClickClose()
        {
            CloseDialog();

            AtomSoundManager.PlaySe(SeCue.button_cancel);
        }
    }
}

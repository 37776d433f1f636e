/*
 * Drives one shop list entry, filled either from an in-game goods record priced in items or gems,
 * or from a real-money billing record priced by the store. Initialize(GoodsDto, ShopDto) parses
 * the goods JSON fields and picks the badge, currency icon and product visual, while
 * Initialize(MBilling) shows a gem icon and the store price. Each Initialize sets only its own
 * record, which IsGoods and IsBilling report to callers. Pointer down registers the entry with the
 * parent ShopScrollRect, which flags drags, so OnPointerUpEvent fires for a plain tap, or through
 * PressEvent when the scroll rect treats a short drag as a press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Sentai
{
    public class ShopItemData : CustomMonoBehaviour , IPointerDownHandler, IPointerUpHandler
    {
        private GoodsDto goods;
        private ShopDto shop;
        private MBilling billing;

        private int price;
        /// <summary>
        /// Cleared on pointer down and set through IsDrag by the parent ShopScrollRect when a drag
        /// begins; while true, OnPointerUp raises no event.
        /// </summary>
        private bool isDrag;

        [SerializeField]
        private Text productNameText;

        [SerializeField]
        private Text purchaseText;

        [SerializeField]
        private Image fukidashiIcon;

        [SerializeField]
        private Image limitedIcon;

        [SerializeField]
        private Image iconImage;

        [SerializeField]
        private Image valueIconImage;

        [SerializeField]
        private LegendiaIcon legendiaIcon;

        [SerializeField]
        private CardModel cardModel;

        [SerializeField]
        private EmblemModel emblemModel;

        [SerializeField]
        private ShopScrollRect parentScrollRect;

        [SerializeField]
        private Shader normalShader;
        [SerializeField]
        private Shader grayScaleShader;

        /// <summary>
        /// Parsed from goods.goodsInfo; only the first element decides which product visual is
        /// shown.
        /// </summary>
        private ShopItemManager.ItemJson[] goodsJson;
        /// <summary>
        /// Price of a goods entry: quantity is the displayed amount and type picks the currency
        /// icon.
        /// </summary>
        private ShopItemManager.ItemJson valueJson;
        private ShopItemManager.ItemJson limitJson;

        public System.Action<ShopItemData> OnPointerUpEvent;

        public GoodsDto Goods { get { return goods; } }
        public ShopDto Shop { get { return shop; } }
        public MBilling Billing { get { return billing; } }
        public int Price { get { return price; } }
        public bool IsDrag
        {
            set { isDrag = value; }
        }
        
        public ShopItemManager.ItemJson[] GoodsJson { get { return goodsJson; } }
        public ShopItemManager.ItemJson ValueJson { get { return valueJson; } }
        public ShopItemManager.ItemJson LimitJson { get { return limitJson; } }

        public bool IsGoods()
        {
            return null != goods;
        }

        public bool IsBilling()
        {
            return null != billing;
        }

        private Sprite smallIcon;

        public Sprite GetIcon()
        {
            return iconImage.sprite;
        }

        public Sprite GetSmallIcon()
        {
            return smallIcon;
        }

        /// <summary>
        /// Reads goods directly, so it only works on entries set up through the goods overload of
        /// Initialize.
        /// </summary>
        public int ListOrder
        {
            get { return goods.listOrder; }
        }

        /// <summary>
        /// Loads a texture and wraps it in a full-size sprite pivoted at its centre; when the asset
        /// is not found it returns null, which leaves the target Image without a sprite.
        /// </summary>
        private Sprite GetCreateSprite(string path)
        {
            Sprite sp = null;
            Texture2D texture = ResourceManager.GetAsset<Texture2D>(path);
            if (texture != null)
            {
                sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            return sp;
        }

        public void Initialize(GoodsDto goods, ShopDto shop)
        {
            this.goods = goods;
            this.shop = shop;

            // goodsInfo must hold a JSON array with at least one entry, because goodsJson[0] is
            // read below with no length check.
            goodsJson = JsonUtility.DeserializeJson<ShopItemManager.ItemJson[]>(goods.goodsInfo);
            valueJson = JsonUtility.DeserializeJson<ShopItemManager.ItemJson>(goods.valueInfo);
            limitJson = JsonUtility.DeserializeJson<ShopItemManager.ItemJson>(goods.limitedInfo);


            productNameText.text = goods.name;
            // Both badges are hidden first, so a flag of zero or below 100 leaves neither visible.
            fukidashiIcon.gameObject.SetActive(false);
            limitedIcon.gameObject.SetActive(false);

            // salesGoodsFlag picks the badge: 1 to 99 shows none, 100 to 199 shows fukidashiIcon
            // with goods.salesGoodsMsg as its text, and 200 and above shows limitedIcon; for
            // example 150 loads shop_fuki_150 and 210 loads shop_gentei_210.
            if (goods.salesGoodsFlag > 0)
            {
                if (goods.salesGoodsFlag >= 100 && goods.salesGoodsFlag < 200)
                {
                    //フラグでアイコン表示
                    string fukiAssetName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.shop, "shop_fuki_" + goods.salesGoodsFlag);
                    fukidashiIcon.sprite = IconManager.GetItemIcon(fukiAssetName);
                    //枕の中に文字をいれてみた
                    fukidashiIcon.GetComponentInChildren<Text>().text = goods.salesGoodsMsg;
                    fukidashiIcon.gameObject.SetActive(true);
                }
                else if (goods.salesGoodsFlag >= 200)
                {
                    string assetName = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.shop, "shop_gentei_" + goods.salesGoodsFlag);
                    limitedIcon.sprite = IconManager.GetItemIcon(assetName);
                    limitedIcon.gameObject.SetActive(true);
                }
            }

            //購入価格
            purchaseText.text = valueJson.quantity.ToString();
            //購入通貨アイコン
            if (0 == string.CompareOrdinal(valueJson.type, "ITEM"))
            {
                valueIconImage.sprite = GetCreateSprite(IconManager.smallIconTextureAssetPath("ITEM", valueJson.id));
            }
            else if (0 == string.CompareOrdinal(valueJson.type, "GEM"))
            {
                valueIconImage.sprite = GetCreateSprite(IconManager.smallIconTextureAssetPath("GEM", 0));
            }
            else if (0 == string.CompareOrdinal(valueJson.type, "PGEM"))
            {
                valueIconImage.sprite = GetCreateSprite(IconManager.smallIconTextureAssetPath("GEM", 0));
            }

            //商品アイコン
            iconImage.gameObject.SetActive(false);
            cardModel.gameObject.SetActive(false);
            legendiaIcon.gameObject.SetActive(false);

            if (0 == string.CompareOrdinal(goodsJson[0].type, "ITEM"))
            {
                iconImage.gameObject.SetActive(true);
                iconImage.sprite = GetCreateSprite(IconManager.largeIconTextureAssetPath("ITEM", goodsJson[0].id));
                smallIcon = GetCreateSprite(IconManager.smallIconTextureAssetPath("ITEM", goodsJson[0].id));
            }
            else if (0 == string.CompareOrdinal(goodsJson[0].type, "CARD"))
            {
                cardModel.gameObject.SetActive(true);
                MCard card = MasterDataCard.GetCardData(goodsJson[0].id);
                // If the card master data or the user's card record is missing, the card model
                // stays visible but is given no card.
                if (card != null)
                {
                    UserCardDto userCard = DeckManager.GetUserCardDataFromId(card.strCid);
                    if (userCard != null)
                    {
                        // The flag passed to SetCard is true when the user's card record has a uid
                        // above zero.
                        bool isNewCard = userCard.tUserCard.uid > 0;
                        cardModel.SetCard(card, isNewCard);
                    }
                }
            }
            else if (0 == string.CompareOrdinal(goodsJson[0].type, "LGD"))
            {
                legendiaIcon.gameObject.SetActive(true);
                legendiaIcon.Initialize(MasterDataLegendia.GetLegendiaData(goodsJson[0].id));
            }
        }

        public void Initialize(MBilling billing)
        {
            this.billing = billing;

            productNameText.text = billing.productName;

            fukidashiIcon.gameObject.SetActive(false);
            limitedIcon.gameObject.SetActive(false);

            //商品アイコン
            iconImage.sprite = GetCreateSprite(IconManager.largeIconTextureAssetPath("GEM", 0));
            iconImage.gameObject.SetActive(true);

            //価格はストアから貰ってくる(取得できない場合はnull)
            string price = BillingManager.GetProductPrice(billing.platformProductId);
            if (null != price)
            {
                purchaseText.text = price;
            }
            else
            {
                purchaseText.text = "￥" + billing.price;
            }
            // Price returns this integer master price, not the store string, and
            // ShopManager.Purchase compares it with the remaining monthly charge.
            this.price = billing.price;

            // Billing entries show only the price text, without a currency icon.
            valueIconImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// スクロールクリック開始
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // Each press starts as a tap; this entry is handed to the parent scroll rect so that
            // its OnBeginDrag can set isDrag if the press turns into a drag.
            isDrag = false;
            if (parentScrollRect != null)
            {
                parentScrollRect.PushItemData = this;
            }
        }

        /// <summary>
        /// スクロールクリック終了
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerUp(PointerEventData eventData)
        {
            // The tap fires only when no drag began after pointer down; a dragged press is
            // resolved by ShopScrollRect.OnEndDrag instead.
            if (!isDrag)
            {
                if (null != OnPointerUpEvent)
                {
                    OnPointerUpEvent(this);
                }
            }
        }

        /// <summary>
        /// Raises the same event as a tap without checking isDrag; ShopScrollRect calls it when a
        /// drag ends over this entry within 30 units of where it began.
        /// </summary>
        public void PressEvent()
        {
            if (null != OnPointerUpEvent)
            {
                OnPointerUpEvent(this);
            }
        }
    }
}

/*
 * Drives the shop screen. A coroutine requests the goods list, loads the icon and badge assets it
 * needs, builds the top tabs, and fills the product area. Initialize must finish before the tab
 * and product methods, because they use eventIds and headerCount, which it sets from the shop
 * mode. Switching tabs is external: OnClickTab only raises OnClickTabEvent, and a listener is
 * expected to call EnableHeader and CreateShopProduct. Products are clones of a hidden prefab
 * tracked in addItemList. isCreateProductEnd blocks the back button while a rebuild runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// ショップ画面
    /// </summary>
    public class ShopUi : CustomMonoBehaviour
    {
        /// <summary>
        /// 背景画像
        /// </summary>
        [SerializeField]
        private Image bgImage;
        /// <summary>
        /// 戻るボタン
        /// </summary>
        [SerializeField]
        private Button backButton;
        /// <summary>
        /// 商品エリア背景
        /// </summary>
        [SerializeField]
        private GameObject shopBG;
        /// <summary>
        /// 商品配置先
        /// </summary>
        [SerializeField]
        private GameObject shopArea;
        /// <summary>
        /// 商品プレハブ
        /// </summary>
        [SerializeField]
        private GameObject shopPrefab;
        /// <summary>
        /// ユーザー情報
        /// </summary>
        [SerializeField]
        private UserInfoDispUi userInfoDispUi;
        /// <summary>
        /// 画面上部のタブの有効オブジェクト
        /// </summary>
        [SerializeField]
        private List<GameObject> enableTabList = new List<GameObject>();
        /// <summary>
        /// 画面上部のタブの無効オブジェクト
        /// </summary>
        [SerializeField]
        private List<GameObject> disableTabList = new List<GameObject>();
        /// <summary>
        /// 画面上部のタブの有効テキスト
        /// </summary>
        [SerializeField]
        private List<Text> headerTabNameList = new List<Text>();
        /// <summary>
        /// 画面上部のタブの無効テキスト
        /// </summary>
        [SerializeField]
        private List<Text> headerEnableTabNameList = new List<Text>();
        /// <summary>
        /// 商品が存在しないときに表示するテキスト
        /// </summary>
        [SerializeField]
        private Text nonePossession;
        /// <summary>
        /// 課金商品が存在しないときに表示するテキスト
        /// </summary>
        [SerializeField]
        private Text noneBillingText;

        /// <summary>
        /// 商品リスト
        /// </summary>
        [SerializeField]
        private List<GoodsDto> goods;
        /// <summary>
        /// 課金情報リスト
        /// </summary>
        [SerializeField]
        private List<MBilling> billing;
        /// <summary>
        /// 申請途中情報表示用オブジェクト
        /// </summary>
        [SerializeField]
        private GameObject billingBack;

        /// <summary>
        /// ショップに追加した商品
        /// </summary>
        private List<ShopItemData> addItemList = new List<ShopItemData>();
        /// <summary>
        /// ヘッダー数
        /// </summary>
        private int headerCount = 1;
        /// <summary>
        /// お知らせアイコン
        /// </summary>
        [SerializeField]
        private List<GameObject> saleIcons;
        /// <summary>
        /// 現在のタブ
        /// </summary>
        private int currentTab;
        /// <summary>
        /// 現在のタブのイベントID
        /// </summary>
        private List<int> eventIds;
        /// <summary>
        /// 商品生成が完了したか
        /// </summary>
        private bool isCreateProductEnd = false;

        /// <summary>
        /// イベント：タブがクリックされた
        /// </summary>
        public event System.Action<int> OnClickTabEvent;
        /// <summary>
        /// イベント：戻るボタンがクリックされた
        /// </summary>
        public event System.Action OnClickBackEvent;
        /// <summary>
        /// イベント：購入するボタンがクリックされた
        /// </summary>
        public event System.Action<ShopItemData> OnClickNodeEvent;

		/// <summary>
		/// Hides the template so only the clones made in AddShopObject appear.
		/// </summary>
		private void Start()
        {
            // プレハブを非表示
            shopPrefab.SetActive(false);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns>通信完了まで待つ</returns>
        public IEnumerator Initialize()
        {
            // 商品リストを取得
            bool isLoading = true;

            if(SceneChangeManager.SetShopMode == SceneChangeManager.ShopMode.Event)
            {
                // Event mode requests only that event's goods. Both callbacks just clear
                // isLoading.
                ShopItemManager.ReqeustShowEventGoods(() => isLoading = false, SceneChangeManager.ShopEventId);
            }
            else
            {
                ShopItemManager.ReqeustShowGoods(()=> isLoading = false);
            }

            // Polls once per frame. If the request callback never fires, the coroutine waits
            // forever.
            while (isLoading)
            {
                yield return 0;
            }
            
            // アイコンURLを取得するため、商品リストを取得
            // アセットバンドルURLリストを取得
            // 重複を防ぐためにリストで管理
            List<string> pathList = new List<string>();

            // ジェムアイコン
            pathList.Add(IconManager.smallIconTextureAssetPath("GEM", 0));
            // The gem icon is always loaded in both sizes with index 0.
            pathList.Add(IconManager.largeIconTextureAssetPath("GEM", 0));

            // リスト内のアイテムIDを取得
            var itemList = ShopItemManager.GetItemIdList();
            // Icon paths for item ids are appended without duplicate checks. Only the badge paths
            // below are filtered with Contains.
            for (int i = 0; i < itemList.Count; ++i)
            {
                pathList.Add(IconManager.smallIconTextureAssetPath("ITEM", itemList[i]));
            }

            itemList = ShopItemManager.GetGoodsItemIdList();
            for (int i = 0; i < itemList.Count; ++i)
            {
                pathList.Add(IconManager.largeIconTextureAssetPath("ITEM", itemList[i]));
            }

            // フキダシ、限定アセットバンドルパスを取得
            var shopList = ShopItemManager.ShopDtoList;
            int max = shopList.Count;
            for (int i = 0; i < max; ++i)
            {
                if (shopList[i].listGoodsDto == null)
                {
                    continue;
                }

                var goodsList = shopList[i].listGoodsDto;
                int goodsMax = goodsList.Count;
                for (int j = 0; j < goodsMax; ++j)
                {
                    // 商品フキダシ情報を取得
                    if (100 <= goodsList[j].salesGoodsFlag && goodsList[j].salesGoodsFlag < 200)
                    {
                        // salesGoodsFlag values 100–199 pick a balloon asset, so 150 loads
                        // "shop_fuki_150". Flags below 100 load nothing.
                        string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.shop, "shop_fuki_" + goodsList[j].salesGoodsFlag);
                        if (!pathList.Contains(path))
                        {
                            pathList.Add(path);
                        }
                    }
                    // 商品限定情報を取得
                    else if (200 <= goodsList[j].salesGoodsFlag)
                    {
                        // Flags of 200 and above pick a limited-sale asset, so 210 loads
                        // "shop_gentei_210".
                        string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.shop, "shop_gentei_" + goodsList[j].salesGoodsFlag);
                        if (!pathList.Contains(path))
                        {
                            pathList.Add(path);
                        }
                    }
                }
            }
            // リソース取得処理
            yield return StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray()));

            // 現在の所持数を更新
            userInfoDispUi.UpdateUserInfo();

            // Default mode gets one tab per shop and keeps the previous currentTab. Survival and
            // Billing use one tab for event id 2, and Event uses the chosen event id. Any other
            // mode leaves headerCount and eventIds as they were.
            if (SceneChangeManager.SetShopMode == SceneChangeManager.ShopMode.Default)
            {
                // 商品種類数を取得
                headerCount = ShopItemManager.GetShopCount();
                eventIds = ShopItemManager.GetEventIdList();

            }
            else if (SceneChangeManager.SetShopMode == SceneChangeManager.ShopMode.Survival)
            {
                headerCount = 1;
                currentTab = 0;
                eventIds = new List<int>{ 2 };
            }
            else if (SceneChangeManager.SetShopMode == SceneChangeManager.ShopMode.Billing)
            {
                headerCount = 1;
                currentTab = 0;
                eventIds = new List<int> { 2 };

            }else if(SceneChangeManager.SetShopMode == SceneChangeManager.ShopMode.Event)
            {
                headerCount = 1;
                currentTab = 0;
                eventIds = new List<int> { SceneChangeManager.ShopEventId };
            }




            // タブ初期化
            for (int i = 0; i < enableTabList.Count; ++i)
            {
                // All tab states are hidden first. EnableHeader then turns on one state for each
                // tab within headerCount.
                enableTabList[i].SetActive(false);
            }

            for (int i = 0; i < disableTabList.Count; ++i)
            {
                disableTabList[i].gameObject.SetActive(false);
            }
            
            // ヘッダーの有効/無効設定
            for (int i = 0; i < headerTabNameList.Count; ++i)
            {
                // With headerCount 2 and four labels, labels 0 and 1 show and 2 and 3 hide.
                bool enableTab = i < headerCount;
                headerTabNameList[i].gameObject.SetActive(enableTab);
            }
            for (int i = 0; i < headerCount; ++i)
            {
                // Both label lists get the same shop name. Both lists and eventIds must have at
                // least headerCount entries.
                headerTabNameList[i].text = ShopItemManager.GetShopNameFromEventId(eventIds[i]);
                headerEnableTabNameList[i].text = ShopItemManager.GetShopNameFromEventId(eventIds[i]);
            }

            // おしらせアイコン設定
            for (int i = 0; i < saleIcons.Count; ++i)
            {
                saleIcons[i].SetActive(false);
            }

            for (int i = 0; i < headerCount; ++i)
            {
                var shop = ShopItemManager.GetGoodsListFromEventId(eventIds[i]);
                // A tab shows its sale icon when its shop's salesShopFlag is nonzero. This assumes
                // the lookup returns a shop for every listed id.
                if (shop.salesShopFlag != 0)
                {
                    saleIcons[i].SetActive(true);
                }
            }

            // Resets a stale tab index when the shop count has shrunk. For example, currentTab 3
            // with headerCount 2 becomes 0.
            if (headerCount < (currentTab + 1))
            {
                currentTab = 0;
            }
            // 最初のタブを選択状態にします
            EnableHeader(currentTab);
            // 商品配置
            yield return CreateShopProduct(currentTab);
        }

        /// <summary>
        /// 選択したタブを開く
        /// </summary>
        /// <param name="index">インデックス</param>
        public void OnClickTab(int index)
        {
            // The tab is not switched here. The listener is expected to do it, and the sound plays
            // even without one.
            if (OnClickTabEvent != null)
            {
                OnClickTabEvent(index);
            }

            AtomSoundManager.PlaySe(SeCue.button_touch);
        }

        /// <summary>
        /// ショップ画面を閉じる
        /// </summary>
        public void OnClickClose()
        {
            // 商品生成中は押せない
            if (isCreateProductEnd)
            {
                // Back clicks are ignored until CreateShopProduct finishes. The cancel sound still
                // plays.
                if (OnClickBackEvent != null)
                {
                    OnClickBackEvent();
                }
            }

            AtomSoundManager.PlaySe(SeCue.button_cancel);
        }

        /// <summary>
        /// 商品がクリックされた
        /// </summary>
        /// <param name="data">クリックされた商品情報</param>
        public void OnClickProduct(ShopItemData data)
        {
            if(OnClickNodeEvent != null)
            {
                // Every product clone routes its pointer-up here, so listeners receive the clicked
                // item's data.
                OnClickNodeEvent(data);
            }



            AtomSoundManager.PlaySe(SeCue.button_touch);
        }


        /// <summary>
        /// 利用規約リンクが押された
        /// </summary>
        public void OnClickTos()
        {
            MExternalConst mExternalConst = MasterDataExternalConst.GetExternalConstData("利用規約_AND");
            // The page URL comes from the external constant's value, looked up by key. The other
            // two link handlers differ only in key and page name.
            WebViewManager.OpenWebView("Tos.html", mExternalConst.value);

            AtomSoundManager.PlaySe(SeCue.button_touch);
        }

        /// <summary>
        /// 資金決済法リンクが押された
        /// </summary>
        public void OnClickSettlement()
        {
            MExternalConst mExternalConst = MasterDataExternalConst.GetExternalConstData("資金決済法_AND");
            WebViewManager.OpenWebView("Settlement.html", mExternalConst.value);

            AtomSoundManager.PlaySe(SeCue.button_touch);
        }

        /// <summary>
        /// 特定商品取引法リストが押された
        /// </summary>
        public void OnClickTransaction()
        {
            MExternalConst mExternalConst = MasterDataExternalConst.GetExternalConstData("特定取引法_AND");
            WebViewManager.OpenWebView("Transaction.html", mExternalConst.value);

            AtomSoundManager.PlaySe(SeCue.button_touch);
        }


        /// <summary>
        /// 商品オブジェクトを追加する
        /// </summary>
        /// <param name="goodsDto">商品クラス</param>
        /// <param name="shopDto">ショップクラス</param>
        public void AddShopObject(GoodsDto goodsDto , ShopDto shopDto)
        {
            // ポップアップ生成
            GameObject shopItem = Instantiate(shopPrefab);
            // 生成したポップアップを登録
            shopItem.transform.SetParent(shopArea.transform, false);
            // サイズ均等化
            shopItem.transform.localScale = Vector3.one;
            // 座標調整
            var pos = shopItem.transform.localPosition;
            // Setting z to 0 keeps the item flat in the UI plane after parenting.
            pos.z = 0f;
            shopItem.transform.localPosition = pos;

            // オブジェクトを有効化
            shopItem.SetActive(true);

            // 商品情報を取得
            var prefabData = shopItem.GetComponent<ShopItemData>();
            // 商品情報を設定する
            prefabData.Initialize(goodsDto, shopDto);
            // This is assignment, not +=, so the product screen is the item's only pointer-up
            // handler.
            prefabData.OnPointerUpEvent = OnClickProduct;

            // リストに入れる
            addItemList.Add(prefabData);
        }

        /// <summary>
        /// 課金商品オブジェクトを追加する
        /// </summary>
        /// <param name="billing">課金クラス</param>
        public void AddShopObject(MBilling billing)
        {
            // ポップアップ生成
            GameObject shopItem = Instantiate(shopPrefab);
            // 生成したポップアップを登録
            shopItem.transform.SetParent(shopArea.transform);
            // サイズ均等化
            shopItem.transform.localScale = Vector3.one;
            // 座標調整
            var pos = shopItem.transform.localPosition;
            // Unlike the goods overload, the parent is set here with world position kept. Only
            // scale and z are then forced, and x and y are the values SetParent recomputed.
            pos.z = 0f;
            shopItem.transform.localPosition = pos;

            // オブジェクトを有効化
            shopItem.SetActive(true);

            // 商品情報を取得
            var prefabData = shopItem.GetComponent<ShopItemData>();
            // 商品情報を設定する
            prefabData.Initialize(billing);
            // Same routing as the goods overload, so billing items raise OnClickNodeEvent too.
            prefabData.OnPointerUpEvent = OnClickProduct;

            // リストに入れる
            addItemList.Add(prefabData);
        }

        /// <summary>
        /// ヘッダー切り替え
        /// </summary>
        /// <param name="index">選択された番号</param>
        public void EnableHeader(int index)
        {
            // Also scrolls the product area back to its left start.
            currentTab = index;

            ShopScrollRect scroll = shopBG.GetComponentInChildren<ShopScrollRect>();
            scroll.horizontalNormalizedPosition = 0;
            // 選択されたタブのみ有効表示にします
            for (int i = 0; i < headerCount; ++i)
            {
                // Only tabs below headerCount are touched. Tabs beyond it stay hidden from
                // Initialize.
                if (i == index)
                {
                    disableTabList[i].gameObject.SetActive(false);
                    enableTabList[i].SetActive(true);
                }
                else
                {
                    disableTabList[i].gameObject.SetActive(true);
                    enableTabList[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// タブの商品を生成する
        /// </summary>
        /// <param name="index">現在のタブ</param>
        public IEnumerator CreateShopProduct(int index)
        {
            // Cleared first so the back button is blocked during the rebuild.
            isCreateProductEnd = false;

            // 現在のリストの要素を消します
            DeleteShopProduct();
            // Both sources are reset so a tab shows only goods or only billing products.
            goods = null;
            billing = null;

            // A null shop leaves both lists null. No items are made, and neither empty-state text
            // is changed.
            ShopDto dto = ShopItemManager.GetGoodsListFromEventId(eventIds[index]);
            if(dto != null)
            {
                // 商品情報で判定
                if(dto.listGoodsDto != null)
                {
                    // When a shop has both lists, goods take precedence over product ids.
                    goods = dto.listGoodsDto;
                }
                // 課金情報で判定
                else if(dto.listProductId != null)
                {
                    billing = new List<MBilling>();
                    var billingData = ShopItemManager.BillingList;
                    int maxBilling = billingData.Count;
                    // Matches keep BillingList order, not listProductId order. The break adds each
                    // billing entry at most once, so BillingList [A, B, C] with ids [C, A] gives
                    // [A, C].
                    for (int i=0; i< maxBilling; ++i)
                    {
                        var productId = dto.listProductId;
                        int productMax = productId.Count;

                        for (int j=0; j < productMax; ++j)
                        {
                            if(string.Equals(billingData[i].platformProductId , productId[j]))
                            {
                                billing.Add(billingData[i]);
                                break;
                            }
                        }
                    }
                }
            }
            // 商品が足りない時の表示切り替え
            MExternalConst disableStr = null;
            disableStr  = MasterDataExternalConst.GetExternalConstData("BILLING_DISABLE_AND");

            // ひとつも存在しなかったら
            int prodectCount = 0;

            // 課金商品
            if(billing != null)
            {
                prodectCount = billing.Count;
                for (int i = 0; i < prodectCount; ++i)
                {
                    AddShopObject(billing[i]);
                }
            }
            // ジェム商品
            else if(goods != null)
            {
                // Sorts ascending by listOrder in place on the shop's own list. Comparing 3 and 1
                // returns 2, so 1 comes first.
                goods.Sort((a, b) =>
                {
                    return (a.listOrder - b.listOrder);
                });

                prodectCount = goods.Count;
                for (int i = 0; i < prodectCount; ++i)
                {
                    AddShopObject(goods[i], dto);
                }
            }

            // True only when the chosen source has no entries.
            bool isNone = (prodectCount == 0);
            // ヌルなら非表示に
            if(billing != null)
            {
                // For billing tabs, the configured message replaces the general empty text when
                // one exists. Without it, the general text is used.
                if(disableStr != null)
                {
                    noneBillingText.text = disableStr.value;
                    noneBillingText.gameObject.SetActive(isNone);
                    nonePossession.gameObject.SetActive(false);
                }
                else
                {
                    nonePossession.gameObject.SetActive(isNone);
                }
            }else if(goods != null)
            {
                // Goods tabs always use the general empty text and hide the billing one.
                nonePossession.gameObject.SetActive(isNone);
                noneBillingText.gameObject.SetActive(false);
            }

            // 生成完了
            isCreateProductEnd = true;
            // All work above runs synchronously, so the coroutine ends on its first step.
            yield break;
        }
        

        /// <summary>
        /// 商品を全て削除します
        /// </summary>
        public void DeleteShopProduct()
        {
            var item = addItemList;
            int max = item.Count;
            for (int i = 0; i < max; ++i)
            {
                // Destroys each clone's GameObject. The list is then cleared so no destroyed item
                // is reused.
                Destroy(item[i].gameObject);
            }

            addItemList.Clear();
        }

        /// <summary>
        /// 申請途中を表示する
        /// </summary>
        /// <param name="enable">有効・無効</param>
        public void EnableBillingBack(bool enable)
        {
            // Shows or hides the pending-request overlay.
            billingBack.SetActive(enable);
        }
    }
}

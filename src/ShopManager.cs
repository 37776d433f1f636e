/*
 * Runs the shop scene: tapping an entry opens a product dialog, and the purchase button then
 * follows one of two paths. Goods bought with in-game currency go to a server request for one
 * unit, then a completion dialog and a UI rebuild. Real-money products first make sure a birthday
 * is stored, registering one through the birthday and confirmation dialogs if needed, then fetch
 * the remaining monthly charge and user age, ask for parental consent under age 20, check the
 * limit and pass the product id to BillingManager. ConnectingStart raises a busy display before
 * the store call, and most BillingManager result handlers lower it through ConnectingEnd.
 */
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
    public class ShopManager : SingletonMonoBehaviour<ShopManager>, SceneInitializer
    {
        [UnityEngine.SerializeField]
        private ShopUi ui;

        [UnityEngine.SerializeField]
        private ProductDialogUi productDialogUi;
        [UnityEngine.SerializeField]
        private BirthdayDialog birthdayDialog;
        [UnityEngine.SerializeField]
        private BirthdayConfirmationDialog birthdayConfirmationDialog;
        [UnityEngine.SerializeField]
        private ParentalConsentDialog parentalConsentDialog;
        [UnityEngine.SerializeField]
        private WindowTweenUi windowTweenUi;

        //セッション誕生日用
        string birthdayString;

        //使用可能課金額
        private RemainingChargeDto remainingChargeDto;

        //課金情報
        private MBilling mBilling;

        /// <summary>
        /// 戻るシーン
        /// </summary>
        private static Stack<SceneID> backSceneId = new Stack<SceneID>();

        //==========================================================================================

        /// <summary>
        ///  戻るシーン
        /// </summary>
        
        bool backKeyStart = false;
        /// <summary>
        /// backKeyStart keeps back-key handling off until OnStart runs; isPushBackKey remembers
        /// that Escape is held, so one press calls OnClickBack once rather than every frame.
        /// </summary>
        bool isPushBackKey = false;
        /// <summary>
        /// The setter pushes onto the static stack and the getter pops from it, so each read
        /// consumes the scene pushed last; reading with nothing pushed throws
        /// InvalidOperationException.
        /// </summary>
        public static SceneID BackSceneId
        {
            get { return backSceneId.Pop(); }
            set { backSceneId.Push(value); }
        }

        #region クイック購入用

        /// <summary>
        /// Holds the server response of the last goods purchase so ShopPurchaseDialog can show its
        /// message.
        /// </summary>
        private ShopForm buyGoodsForm;

        #endregion


        /// <summary>
        /// シーンイニシャライザから呼ばれているInitialize
        /// 画面描画前に初期化したいものはココにいれる
        /// 呼ばれたタイミング
        /// Cacheシーンは最後のシーンなのでここで呼び出しを受けます
        /// 他シーンは一つ前のシーンDestrotyのタイミングで呼び出されシーンのAwakeの直前に呼ばれます
        /// </summary>
        /// <returns></returns>
        IEnumerator SceneInitializer.Initialize()
        {
            // Escape stays ignored until OnStart; billing items are requested before
            // ui.Initialize, and that coroutine is awaited before the sound and interruption
            // steps.
            backKeyStart = false;

            //goodsをロード
            ShopItemManager.LoadBillingItems();

            yield return ui.Initialize();

            //SE初期ロードSE
            AtomSoundManager.LoadSe(SeCueSheet.Common, true);

           

            //強制シャットダウンからの起動チェック
            if (BillingManager.IsResponseInterruption())
            {
                // When BillingManager reports an interrupted response, the billing check is
                // started here, as ConnectingStart does for a new purchase.
                BillingCheckManager.StartCheck();
            }
        }

        /// <summary>
        /// シーンイニシャライザから呼ばれているOnStart
        /// 画面表示直前に呼ばれる
        /// 画面表示できた
        /// </summary>
        IEnumerator SceneInitializer.OnStart()
        {
            // Back-key handling turns on only once the screen is about to be shown.
            backKeyStart = true;

            //画面遷移終了時のスローアウトトッゥイーンを再生させる
            windowTweenUi.WindowTween();

            yield break;
        }

        void Start()
        {
        }

        void Update()
        {
        }

        /// <summary>
        /// Ignores Escape before the scene has started or while a system or introduction dialog is
        /// open, and reacts only to the start of a press: OnClickBack runs on the first frame the
        /// key is held, and again only after a frame without it.
        /// </summary>
        private void BackKeyInput()
        {
            if (!backKeyStart)
            {
                return;
            }

            //システムダイアログが開いている場合
            if (SystemDialog.IsOpen)
            {
                return;
            }

            if (ShopIntroductionDialog.IsOpen)
            {
                return;
            }

            if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Escape))
            {
                if (!isPushBackKey)
                {
                    OnClickBack();
                    isPushBackKey = true;
                }
            }
            else
            {
                isPushBackKey = false;
            }
        }

        /// <summary>
        /// Enableタイミング
        /// </summary>
        void OnEnable()
        {
            // Each subscription here has a matching removal in OnDisable; the BillingManager
            // events are static, so a handler left attached would keep a reference to this
            // component after it is disabled.
            ui.OnClickTabEvent += OnClickTab;
            ui.OnClickBackEvent += OnClickBack;
            ui.OnClickNodeEvent += OnClickNode;

            productDialogUi.OnClickPurchaseEvent += OnClickPurchase;

            birthdayDialog.OnClickOkEvent += OnClickBirthdayOk;
            birthdayDialog.OnClickCancelEvent += OnClickBirthdayCancel;

            birthdayConfirmationDialog.OnClickYesEvent += OnClickBirthdayYes;
            birthdayConfirmationDialog.OnClickNoEvent += OnClickBirthdayNo;

            parentalConsentDialog.OnClickConsentEvent += OnClickConsent;
            parentalConsentDialog.OnClickDoNotBuyEvent += OnClickDoNotBuy;

            BillingManager.PurchaseReceiptSucceededEvent += OnPurchaseReceiptSucceeded;
            BillingManager.PurchaseReceiptFailedEvent += OnPurchaseReceiptFailed;

            BillingManager.PurchaseSucceededEvent += OnPurchaseSucceeded;
            BillingManager.PurchaseCancelEvent += OnPurchaseCancel;

            BillingManager.ReceiptEvaluationNoneSucceededEvent += OnReceiptEvaluationNoneSucceeded;

            BillingManager.ErrorEvent += OnErrorFunc;
            BillingManager.ApplePurchaseFailedEvent += OnApplePurchaseFailed;

            BillingManager.AskToBuyEvent += OnAskToBuy;

        }

        /// <summary>
        /// Disableタイミング
        /// </summary>
        void OnDisable()
        {
            ui.OnClickTabEvent -= OnClickTab;
            ui.OnClickBackEvent -= OnClickBack;
            ui.OnClickNodeEvent -= OnClickNode;

            productDialogUi.OnClickPurchaseEvent -= OnClickPurchase;

            birthdayDialog.OnClickOkEvent -= OnClickBirthdayOk;
            birthdayDialog.OnClickCancelEvent -= OnClickBirthdayCancel;

            birthdayConfirmationDialog.OnClickYesEvent -= OnClickBirthdayYes;
            birthdayConfirmationDialog.OnClickNoEvent -= OnClickBirthdayNo;

            parentalConsentDialog.OnClickConsentEvent -= OnClickConsent;
            parentalConsentDialog.OnClickDoNotBuyEvent -= OnClickDoNotBuy;


            BillingManager.PurchaseReceiptSucceededEvent -= OnPurchaseReceiptSucceeded;
            BillingManager.PurchaseReceiptFailedEvent -= OnPurchaseReceiptFailed;

            BillingManager.PurchaseSucceededEvent -= OnPurchaseSucceeded;
            BillingManager.PurchaseCancelEvent -= OnPurchaseCancel;

            BillingManager.ReceiptEvaluationNoneSucceededEvent -= OnReceiptEvaluationNoneSucceeded;

            BillingManager.ErrorEvent -= OnErrorFunc;
            BillingManager.ApplePurchaseFailedEvent -= OnApplePurchaseFailed;

            BillingManager.AskToBuyEvent -= OnAskToBuy;
        }

        /// <summary>
        /// Static so that any code can switch tabs through the singleton; the product dialog is
        /// closed first, then the header is switched and the tab's list is built by a coroutine run
        /// on the UI component.
        /// </summary>
        public static void ChangeTab(int index)
        {
            //どこからタブ切り替えを呼ばれても確実に商品詳細ダイアログを消して表示する。
            SingletonMonoBehaviour<ShopManager>.Instance.productDialogUi.CloseDialog();

            //表示切替
            SingletonMonoBehaviour<ShopManager>.Instance.ui.EnableHeader(index);
            //スクロール生成
            SingletonMonoBehaviour<ShopManager>.Instance.ui.StartCoroutine(SingletonMonoBehaviour<ShopManager>.Instance.ui.CreateShopProduct(index));
        }

        /// <summary>
        /// タブクリック
        /// </summary>
        /// <param name="index"></param>
        private void OnClickTab(int index)
        {
            ChangeTab(index);
        }

        /// <summary>
        /// 商品クリック
        /// </summary>
        /// <param name="data"></param>
        private void OnClickNode(ShopItemData data)
        {
            // The dialog is filled from the tapped entry before it opens; later steps read the
            // same entry back through productDialogUi.ItemData.
            productDialogUi.Initialize(data);
            productDialogUi.OpenDialog();
        }

        /// <summary>
        /// 購入ボタンクリック
        /// </summary>
        private void OnClickPurchase()
        {
          
            ShopItemData shopItemData = productDialogUi.ItemData;
            // Billing entries take the birthday, consent and store path; goods entries buy one
            // unit through ShopItemManager, with ShopPurchaseDialog and BuyGoodsComplate passed as
            // callbacks.
            if (shopItemData.IsBilling())
            {
                //課金に関するクリック
                LogManager.saveLog("課金購入ボタンクリック");
                
                //誕生日
                OnRequestBirthdayComplate();
            }
            else if (shopItemData.IsGoods())
            {
                int num = 1;
                ShopItemManager.ReqeustBuyGoods(shopItemData.Goods.shopId, num, ShopPurchaseDialog, BuyGoodsComplate);
            }
        }

        #region クイック購入

        private void BuyGoodsComplate(ShopForm shopForm)
        {
            buyGoodsForm = shopForm;
        }

        /// <summary>
        /// Reads buyGoodsForm.message, so BuyGoodsComplate must have stored the response before
        /// this runs.
        /// </summary>
        private void ShopPurchaseDialog()
        {
            ShopItemData shopItemData = productDialogUi.ItemData;
            string title = TextManager.GetExternalConstText("ShopPurchaseDialogTitle","購入完了");
            SystemDialog.OpenDialogOneButton(title, buyGoodsForm.message, ShopPurchaseDialogComplate, 0f);
        }

        /// <summary>
        /// Closes the message and the product dialog, then rebuilds the shop UI through
        /// LoadUserInfoComplate.
        /// </summary>
        private void ShopPurchaseDialogComplate()
        {
            SystemDialog.CloseDialog();
            productDialogUi.CloseDialog();

            LoadUserInfoComplate();
        }

        #endregion

        #region 誕生日情報を貰う

        private void OnRequestBirthdayComplate()
        {
            // The value is cached in birthdayString; an empty stored birthday opens the birthday
            // dialog, otherwise the flow goes straight to fetching the remaining charge.
            birthdayString = ServerData.Get<string>("Birthday", string.Empty);
            //誕生日が無い場合はダイアログを開く
            if (birthdayString == string.Empty)
            {
                birthdayDialog.OpenDialog();
                return;
            }
            //親権者の同意に進む
            OpenParentalConsent();
        }

        //birthdayDialog
        private void OnClickBirthdayOk()
        {
            birthdayDialog.CloseDialog();

            // The confirmation dialog gets the picked year, month and day; birthdayDialog still
            // holds them after closing, and OnClickBirthdayYes reads them again.
            birthdayConfirmationDialog.Initialize(birthdayDialog.YearValue, birthdayDialog.MonthValue, birthdayDialog.DayValue);
            birthdayConfirmationDialog.OpenDialog();
        }

        private void OnClickBirthdayCancel()
        {
            birthdayDialog.CloseDialog();
        }

        //---------------------------------------------------------

        //誕生日確認ダイアログ
        private void OnClickBirthdayYes()
        {
            birthdayConfirmationDialog.CloseDialog();

            // No zero padding is added, so year 2000, month 4 and day 1 give 2000/4/1.
            birthdayString = birthdayDialog.YearValue.ToString() + "/" + birthdayDialog.MonthValue.ToString() + "/" + birthdayDialog.DayValue;
            RequestBirthDay(birthdayString);
        }

        /// <summary>
        /// Answering no returns to the birthday picker instead of cancelling the purchase.
        /// </summary>
        private void OnClickBirthdayNo()
        {
            birthdayConfirmationDialog.CloseDialog();
            birthdayDialog.OpenDialog();
        }

        public void RequestBirthDay(string birthday)
        {
            // The birthday goes in its own request queue with an empty finish callback; the
            // per-request callback MasterUpdate carries the flow on.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { }, null);
            RegistBirthdayDto birthDto = new RegistBirthdayDto();
            birthDto.birthday = birthday;
            Api.AddReqeustQueueData<UserForm>(pack, birthDto, MasterUpdate);
            Api.StartReqeustQueuePack(pack);
        }

        private void MasterUpdate(UserForm userForm)
        {
            //課金移動につき2016/05/26追加
            ServerData.RequestAddData("Birthday", birthdayString, OpenParentalConsent);
        }

        private void OpenParentalConsent()
        {
            // Asks the server for the remaining monthly charge and the user's age; the answer
            // arrives in OpenParentalConsentComplate.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(() => { }, null);
            ShowRemainingChargeDto remainingDto = new ShowRemainingChargeDto();
            Api.AddReqeustQueueData<ShopForm>(pack, remainingDto, OpenParentalConsentComplate);
            Api.StartReqeustQueuePack(pack);
        }

        /// <summary>
        /// 親権者の同意ダイアログの表示要求
        /// </summary>
        private void OpenParentalConsentComplate(ShopForm shopForm)
        {
            // Kept for Purchase, which reads the same remaining charge and age again.
            remainingChargeDto = shopForm.remainingChargeDto;
            //20歳未満は親権者の同意ダイアログを表示
            if (remainingChargeDto.userAge < 20)
            {
                // Under 20, the consent dialog decides whether Purchase runs; 20 and over goes
                // straight to Purchase.
                parentalConsentDialog.OpenDialog();
            }
            else
            {
                //20歳以上は親権者同意をスキップし購入処理へ行く
                Purchase(productDialogUi.ItemData);
            }
        }

        //parentalConsentDialog
        private void OnClickConsent()
        {
            //アナリティクス送信
            LogManager.saveLog("親権者同意ボタンクリック");
            // Consent goes straight to Purchase with the entry still held by the product dialog.
            parentalConsentDialog.CloseDialog();
            Purchase(productDialogUi.ItemData);
        }

        private void OnClickDoNotBuy()
        {
            //アナリティクス送信
            LogManager.saveLog("購入しないボタンをクリック");
            //キャンセル
            parentalConsentDialog.CloseDialog();
        }

        #endregion

        /// <summary>
        /// 戻るボタンクリック
        /// </summary>
        private void OnClickBack()
        {
            //webViewが開いている場合
            if (SingletonMonoBehaviour<WebViewManager>.Instance.IsOpen)
            {
                SingletonMonoBehaviour<WebViewManager>.Instance.OnClickWebViewClose();
                return;
            }

            // Dialogs are checked from the latest step of the purchase flow back to the first, so
            // one back press closes only the topmost; the scene changes only when none is open.
            if (parentalConsentDialog.IsOpen)
            {
                OnClickDoNotBuy();
                return;
            }

            if (birthdayConfirmationDialog.IsOpen)
            {
                OnClickBirthdayNo();
                return;
            }

            if (birthdayDialog.IsOpen)
            {
                birthdayDialog.CloseDialog();
                return;
            }

            //詳細ダイアログが開いている場合はダイアログを閉じる
            if (productDialogUi.IsOpen)
            {
                productDialogUi.CloseDialog();
                return;
            }

            //戻るシーンの指定があれば処理
            SceneID backSceneId = SceneID.Home;
            // Home is the default target; any shop mode other than Default returns to
            // SceneChangeManager.ShopReturnPage.
            if (SceneChangeManager.SetShopMode != SceneChangeManager.ShopMode.Default)
            {
                backSceneId = SceneChangeManager.ShopReturnPage;
            }

            SceneChangeManager.SceneChange(SceneID.Shop, backSceneId);
            ui.DeleteShopProduct();
            
        }

        private void Purchase(ShopItemData data)
        {
            //購入可能価格(1000万円とかで生成されたアイテムとかだとマイナスになっている)
            int remaining = remainingChargeDto.remainingCharge;
            //購入する商品価格いくらか取得
            int price = productDialogUi.ItemData.Price;

            if (remainingChargeDto.userAge < 20)
            {
                if (remaining < price)
                {
                    //課金限度額について
                    string title = TextManager.GetExternalConstText("BillingLimitTitle", "課金可能額上限");
                    string desc = TextManager.GetExternalConstText("BillingLimitMessage", "今月はこれ以上課金できません");
                    SystemDialog.OpenDialogOneButton(title,desc , OnClickRemainingPrice, 0f);
                }
                else
                {
                    //購入処理本体
                    ConnectingStart();
                    // mBilling is kept so the receipt success handler can report the purchase;
                    // ConnectingStart runs before the store call so the busy display is already up
                    // when a result event arrives.
                    mBilling = data.Billing;
                    BillingManager.PurchaseProduct(data.Billing.platformProductId);
                }
            }
            else
            {
                //20歳以上
                //購入処理本体
                ConnectingStart();
                mBilling = data.Billing;
                BillingManager.PurchaseProduct(data.Billing.platformProductId);
            }
        }

        private void OnClickRemainingPrice()
        {
            SystemDialog.CloseDialog();
        }

        /// <summary>
        /// レシート登録成功
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="receipt"></param>
        private void OnPurchaseReceiptSucceeded(string transactionId, string receipt)
        {
            if (mBilling != null)
            {
                // Reports the master price in JPY with the transaction id, then clears mBilling so
                // a later receipt event without a new purchase reports nothing.
                AdjustManager.AddBillingEvent(mBilling.adjustToken, mBilling.price, "JPY", transactionId);
                mBilling = null;
            }
        }

        private void OnPurchaseReceiptFailed(string error)
        {
            // The busy display stays up until the error dialog's button is pressed, and that
            // button also closes the product dialog.
            SystemDialog.OpenDialogOneButton("購入処理中", error , () =>
            {
                productDialogUi.CloseDialog();
                ConnectingEnd("課金通信終了：レシート登録エラー");
            }, 0f);
        }

        /// <summary>
        /// アイテム購入結果成功
        /// </summary>
        /// <param name="transactionId"></param>
        /// <param name="message"></param>
        private void OnPurchaseSucceeded(string transactionId, string message)
        {
            ShopItemManager.ItemJson[] receiveItem = JsonUtility.DeserializeJson<ShopItemManager.ItemJson[]>(message);

            // Success closes the product dialog and starts reloading user info and items, then
            // ends the busy display at once without waiting for that reload.
            PurchaseComplate();
            ConnectingEnd("課金通信終了：購入成功");
        }

        /// <summary>
        /// アイテム購入キャンセル
        /// </summary>
        /// <param name="msg"></param>
        private void OnPurchaseCancel(string msg)
        {
            string title = TextManager.GetExternalConstText("BillingCancelTitle","購入キャンセル");
            string desc = TextManager.GetExternalConstText("BillingCancelMessage", "商品の購入をキャンセルしました");
            // The busy display ends only after the cancel message is dismissed.
            SystemDialog.OpenDialogOneButton(title, desc, () =>
            {
                SystemDialog.CloseDialog();
                ConnectingEnd("課金通信終了：購入キャンセル");
            }, 0f);
        }

        private void OnPurchaseFailed(string msg)
        {
            productDialogUi.CloseDialog();
            ConnectingEnd("課金通信終了：サーバーから購入失敗レスポンス");
        }

        /// <summary>
        /// This and the following result handlers only end the busy display; they neither open a
        /// dialog nor close the product dialog.
        /// </summary>
        private void OnReceiptEvaluationNoneSucceeded()
        {
            ConnectingEnd("課金通信終了：サーバーからレシート問い合わせ成功が帰ってこない");
        }

        private void OnErrorFunc(string error)
        {
            ConnectingEnd("購入エラー：" + error);
        }

        //ApplePurchase失敗
        private void OnApplePurchaseFailed(string error)
        {
            ConnectingEnd("AppleStore：購入失敗");
        }

        //ApplePurchase購入前ダイアログ
        private void OnAskToBuy()
        {
            ConnectingEnd("AskToBuy");
        }

        private void PurchaseComplate()
        {
            productDialogUi.CloseDialog();
            
            // User info and items load in one queue; LoadUserInfoComplate runs when the queue
            // finishes and rebuilds the UI.
            RequestQueuePack pack = Api.CreateReqeustQueuePack(LoadUserInfoComplate ,null );
            PlayerManager.LoadUserInfo(pack);
            PlayerManager.LoadUserItem(pack);
            Api.StartReqeustQueuePack(pack);
        }

        private void LoadUserInfoComplate()
        {
            StartCoroutine(ui.Initialize());
        }

        private void ConnectingStart()
        {
            //クラッシュチェック
            BillingCheckManager.StartCheck();

            //購入中表示
            ui.EnableBillingBack(true);

            //インジゲータ表示上げる
            ProgressManager.IncConnectCount();
        }

        private void ConnectingEnd(string msg)
        {
            //購入中表示
            ui.EnableBillingBack(false);
            //インジゲータ表示下げる
            ProgressManager.DecConnectCount();
        }


    }
}

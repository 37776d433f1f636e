/*
 * Debug menu screen. Start shows the stored UID and UUID, the current server name and, when the
 * Adjust SDK calls back, the Google advertising ID. The buttons switch the API server, reset the
 * account, clear asset bundle, CPK or saved data, start the game, or send Adjust billing test
 * events. OnGUI draws the screen, resolution and canvas reference sizes on every GUI pass.
 * Switching servers also runs the account reset and saves a master version of 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// デバッグメニューのクラス
    /// </summary>
    public class DebugManager : CustomMonoBehaviour
    {
        [SerializeField] private Text serverText;
        [SerializeField] private Text uidText;
        [SerializeField] private Text uuidText;
        [SerializeField] private Text idfaText;

        void Start()
        {
            this.ChangeAccountText();
            this.serverText.text = Api.InitApiServerName;

            // The callback fills idfaText when the ID arrives, which can be after Start has
            // returned.
            com.adjust.sdk.Adjust.getGoogleAdId(id =>
            {
                idfaText.text = id;
                Debug.Log(id);
            });
        }

        /// <summary>
        /// サーバー1ボタンの処理
        /// </summary>
        public void OnClickServer1Button()
        {
            this.ChangeServerButton(0);
        }
        /// <summary>
        /// サーバー2ボタンの処理
        /// </summary>
        public void OnClickServer2Button()
        {
            this.ChangeServerButton(1);
        }
        /// <summary>
        /// サーバー3ボタンの処理
        /// </summary>
        public void OnClickServer3Button()
        {
            this.ChangeServerButton(2);
        }

        /// <summary>
        /// サーバー4ボタンの処理
        /// </summary>
        public void OnClickServer4Button()
        {
            this.ChangeServerButton(3);
        }

        /// <summary>
        /// サーバー5ボタンの処理
        /// </summary>
        public void OnClickServer5Button()
        {
            this.ChangeServerButton(4);
        }

        /// <summary>
        /// The index ranges from 0 to 4, one value per server button. The label is refreshed after
        /// SetServerIndex so it shows the new server's name. The account data and the saved master
        /// version are then reset.
        /// </summary>
        private void ChangeServerButton(int index)
        {
            Api.SetServerIndex(index);
            this.serverText.text = Api.InitApiServerName;
            this.OnClickAccountResetButton();
            Data.Save<int>(Data.Key.MASTER_VERSION, 0);
        }

        /// <summary>
        /// アカウントリセットボタンの処理
        /// </summary>
        public void OnClickAccountResetButton()
        {
            // PlayerPrefsデータ削除
            PlayerPrefs.DeleteAll();

            // 端末に保存した情報削除
            Data.Save<int>(Data.Key.UID, -1);
            // A UID of -1 and an empty UUID match the defaults ChangeAccountText loads with, so
            // after a reset the labels show -1 and a blank.
            Data.Save<string>(Data.Key.UUID, string.Empty);
            // The restart state is set to Restart(0), the same value the two asset bundle buttons
            // save.
            Data.Save<Restart>(Data.Key.RESTART_STATE, new Restart(0));

            // テキスト上の情報削除
            this.ChangeAccountText();
            PartyManager.DeleteAll();

            PlayerManager.IsFirstInformation = false;
        }

        private void ChangeAccountText()
        {
            // Falls back to -1 and an empty string when nothing is stored under these keys.
            int uid = Data.Load<int>(Data.Key.UID, -1);
            string uuid = Data.Load<string>(Data.Key.UUID, string.Empty);

            this.uidText.text = uid.ToString();
            this.uuidText.text = uuid.ToString();
        }

        /// <summary>
        /// アセットバンドルのアプデ検知ボタンの処理
        /// </summary>
        public void OnClickAssetBundleUpdateButton()
        {
            // Clears the saved resource version and restart state without touching the cache. The
            // delete button below does the same and also empties Unity's asset bundle cache.
            Data.Save<string>(Data.Key.RESOURCE_VERSION, string.Empty);
            Data.Save<Restart>(Data.Key.RESTART_STATE, new Restart(0));
        }

        /// <summary>
        /// アセットバンドルのキャッシュ削除ボタンの処理
        /// </summary>
        public void OnClickAssetBundleDeleteButton()
        {
            Data.Save<string>(Data.Key.RESOURCE_VERSION, string.Empty);
            Data.Save<Restart>(Data.Key.RESTART_STATE, new Restart(0));

            //キャッシュ上のアセットを削除
            Caching.CleanCache();
        }

        /// <summary>
        /// CPKの削除ボタンの処理
        /// </summary>
        public void OnClickCpkDeleteButton()
        {
            CriFsManager.DeleteAll();
        }

        /// <summary>
        /// データの削除ボタンの処理
        /// </summary>
        public void OnClickDataDeleteButton()
        {
            Data.DeleteAll();
        }

        /// <summary>
        /// ゲーム開始ボタンの処理
        /// </summary>
        public void OnClickGameStartButton()
        {
            SceneChangeManager.SceneChange(SceneID.Debug, SceneID.TermsOfService);
        }

        /// <summary>
        /// Adjust 購入テストボタン(引数なし)の処理
        /// </summary>
        public void OnClickAdjustTest1Button()
        {
            var basisPrice = 100f;

            // The three test buttons all send a price of 100 in JPY and differ only in their
            // product ID arguments: null, an empty string, or null plus an extra fourth argument.
            AdjustManager.AddBillingEvent(null, basisPrice, "JPY");
        }

        /// <summary>
        /// Adjust 購入テストボタン(productId=なし)の処理
        /// </summary>
        public void OnClickAdjustTest2Button()
        {
            var basisPrice = 100f;

            AdjustManager.AddBillingEvent(string.Empty, basisPrice, "JPY");
        }

        /// <summary>
        /// Adjust 購入テストボタン(productId=ふつー)の処理
        /// </summary>
        public void OnClickAdjustTest3Button()
        {
            var basisPrice = 100f;

            AdjustManager.AddBillingEvent(null, basisPrice, "JPY", "1000000223262645");
        }

        private void OnGUI()
        {
            // Labels are stacked upward from the bottom edge, 15 pixels apart. On a
            // 1080-pixel-high screen they are drawn at y 1065, 1050 and 1035.
            int drawLineNum = 15;
            int drawPosY = Screen.height - drawLineNum;

            RectTransform rectManager = GetComponent<RectTransform>();

            int screenWidth = ScreenManager.width;
            int screenHeight = ScreenManager.height;

            GUI.Label(new Rect(0, drawPosY, 1000, 200), "screen : width:" + screenWidth + " height:" + screenHeight);
            drawPosY -= drawLineNum;

            int resoWidth = Screen.currentResolution.width;
            int resoHeight = Screen.currentResolution.height;

            GUI.Label(new Rect(0, drawPosY, 1000, 200), "resolut : width:" + resoWidth + " height:" + resoHeight);
            drawPosY -= drawLineNum;

            // Reads the reference resolution of the overlay root canvas's CanvasScaler, truncated
            // to whole pixels.
            CanvasScaler canvasScaler = UIManager.UiSsOverlayRootCanvas.GetComponent<CanvasScaler>();
            int refWidth = (int)canvasScaler.referenceResolution.x;
            int refHeight = (int)canvasScaler.referenceResolution.y;


            GUI.Label(new Rect(0, drawPosY, 1000, 200), "canvas : width:" + refWidth + " height:" + refHeight);
            drawPosY -= drawLineNum;
        }
    }
}

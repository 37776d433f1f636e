/*
 * Fills one card slot from a UserCardDto. Initialize chooses between an empty look, a 3D
 * CardModel, or a flat sprite with a level label and three cost labels. It then sets the slot's
 * button to pressable only when the card's cid is not already in the current deck. SetCardData
 * writes the flat view and blanks any negative cost, which Initialize relies on for skills with no
 * master entry. The stored select callback is only reached through OnClick, and isInit becomes
 * true once either Initialize path finishes.
 */
namespace Sentai
{
    using UnityEngine;
    using UnityEngine.UI;

    public class FriendCardData : CustomMonoBehaviour
    {
        [SerializeField]
        private CanvasGroup group;

        [SerializeField]
        private CardModel cardModel;

        [SerializeField]
        private Image cardImage;

        [SerializeField]
        private Text levelText;

        [SerializeField]
        private Text costUpText;

        [SerializeField]
        private Text costRightText;

        [SerializeField]
        private Text costLeftText;

        [SerializeField]
        private GameObject startIcon;

        [SerializeField]
        private Button button;

        /// <summary>
        /// カード画像
        /// </summary>
        /// <value>The card image.</value>
        public Image CardImage
        {
            get { return cardImage; }
        }

        /// <summary>
        /// Holds the master cid of the last non-empty card given to Initialize; an empty card
        /// leaves this and strId at their previous values.
        /// </summary>
        private long id;

        /// <summary>
        /// ID
        /// </summary>
        /// <value>The identifier.</value>
        public long Id
        {
            get
            {
                return id;
            }
        }

        private string strId = string.Empty;

        /// <summary>
        /// ID文字列
        /// </summary>
        /// <value>The identifier of the string.</value>
        public string StrId
        {
            get
            {
                return strId;
            }
        }

        /// <summary>
        /// userCard
        /// </summary>
        public UserCardDto uCard { get; private set; }

        /// <summary>
        /// Set to true at the end of both Initialize paths (normal and empty card); nothing here
        /// resets it.
        /// </summary>
        public bool isInit = false;

        /// <summary>
        /// Invoked only by OnClick; when a caller passes null, as the home screen's Shuffle does,
        /// OnClick does nothing.
        /// </summary>
        System.Action<FriendCardData> selectCallback = null;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="uCard">User card.</param>
        /// <param name="selectCallback">Select callback.</param>
        public void Initialize(UserCardDto uCard, System.Action<FriendCardData> selectCallback)
        {


            this.uCard = uCard;

            var masterCard = uCard.mCard;


            // A missing master card or the EMPTYCARD id takes the empty layout and returns early,
            // so id, strId and the button state are not touched.
            if (masterCard == null || masterCard.strCid == "EMPTYCARD")
            {
                SetEmptyCard(masterCard, selectCallback);
                return;
            }

            this.id = masterCard.cid;
            this.strId = masterCard.strCid;

            // モデルがあるならモデルを表示
            if (cardModel != null)
            {
                // With a model present, the flat image is kept but made fully transparent (alpha
                // 0), and the three cost labels are disabled rather than cleared.
                cardModel.SetCard(masterCard, true);
                this.CardImage.color = new Color(0f, 0f, 0f, 0f);

                costUpText.enabled = false;
                costRightText.enabled = false;
                costLeftText.enabled = false;
            }
            else
            {

                var sprite = CardSpriteLoader.GetSprite(masterCard.strCid);

                var level = uCard.tUserCard.level;
                var maxLevel = CardParam.CalcLimitLevel(uCard);

                var cost = masterCard.cost;

                //スキルのコスト
                var ss1 = MasterDataSkill.GetSKillData(masterCard.ssid1);
                // -1 marks a skill that has no master entry; SetCardData turns any negative cost
                // into an empty label.
                var ss1Cost = -1;
                if (ss1 != null)
                {
                    ss1Cost = ss1.cost;
                }
                var ss2 = MasterDataSkill.GetSKillData(masterCard.ssid2);
                var ss2Cost = -1;
                if (ss2 != null)
                {
                    ss2Cost = ss2.cost;

                }

                // The argument order puts the card cost in the top label, skill 1's cost in the
                // right label and skill 2's cost in the left label.
                SetCardData(sprite, level, maxLevel, cost, ss1Cost, ss2Cost);
            }

            this.selectCallback = selectCallback;

            // デッキに入っていないならボタンをつける
            if (button != null)
            {
                var deckData = DeckManager.GetCurrentDeck();

                // The button is pressable only when no card in the current deck shares this cid;
                // any deck entry with the same cid disables it.
                var dataInDeck = deckData.Find(x => x.mCard.cid == masterCard.cid);

                if (dataInDeck == null)
                {
                    button.interactable = true;
                }
                else
                {
                    button.interactable = false;
                }
            }

            isInit = true;
        }

        /// <summary>
        /// カードデータをセットする
        /// </summary>
        /// <param name="sprite">Sprite.</param>
        /// <param name="level">Level.</param>
        /// <param name="maxLevel">Max level.</param>
        /// <param name="costUp">Cost up.</param>
        /// <param name="costRight">Cost right.</param>
        /// <param name="costLeft">Cost left.</param>
        public void SetCardData(Sprite sprite, int level, int maxLevel, int costUp, int costRight, int costLeft)
        {
            string costUpS = string.Empty;
            string costRightS = string.Empty;
            string costLeftS = string.Empty;

            // Zero still shows as 0; only negative values become blank, e.g. costRight -1 leaves
            // costRightText empty.
            if (costUp >= 0)
            {
                costUpS = costUp.ToString();
            }
            if (costRight >= 0)
            {
                costRightS = costRight.ToString();
            }
            if (costLeft >= 0)
            {
                costLeftS = costLeft.ToString();
            }


            cardImage.sprite = sprite;
            levelText.text = "Lv" + level + "/" + maxLevel.ToString();
            costUpText.text = costUpS;
            costRightText.text = costRightS;
            costLeftText.text = costLeftS;
        }

        /// <summary>
        /// 空カードをセットする
        /// </summary>
        private void SetEmptyCard(MCard emptyCard, System.Action<FriendCardData> selectCallback)
        {
            // Neither the button nor cardModel is touched here, so both keep whatever the slot
            // showed before.
            cardImage.sprite = null;

            levelText.text = "Empty";
            costUpText.text = string.Empty;
            costRightText.text = string.Empty;
            costLeftText.text = string.Empty;

            this.selectCallback = selectCallback;

            isInit = true;
        }

        public void StartIconEnable()
        {
            if (startIcon != null)
            {
                startIcon.transform.SetParent(this.transform);
                var size = this.gameObject.GetComponent<RectTransform>().sizeDelta;
                // Subtracting (-w/2, h/2, 5) adds half the width, subtracts half the height and
                // subtracts 5 in z; for a 200x300 card at local origin the icon lands at (100,
                // -150, -5).
                var pos = this.transform.GetComponent<RectTransform>().localPosition - new Vector3(-size.x * 0.5f, size.y * 0.5f, 5f);
                startIcon.GetComponent<RectTransform>().localPosition = pos;
            }
        }

        /// <summary>
        /// ボタンを有効にする
        /// </summary>
        public void ButtonEnable()
        {
            if (button != null)
            {
                // Requires Initialize to have set uCard first; a null master card always disables
                // the button.
                if (uCard.mCard == null)
                {
                    button.interactable = false;
                    return;
                }

                var sprite = CardSpriteLoader.GetSprite(uCard.mCard.strCid);

                var deckData = DeckManager.GetCurrentDeck();

                var dataInDeck = deckData.Find(x => x.mCard.cid == uCard.mCard.cid);

                // Unlike Initialize, this also requires a sprite for the card id, so a card whose
                // sprite is not found stays disabled even when it is not in the deck.
                if (dataInDeck == null && sprite != null)
                {
                    button.interactable = true;
                }
                else
                {
                    button.interactable = false;
                }
            }
        }

        public void OnClick(FriendCardData cardData)
        {
            if (selectCallback != null)
            {
                // Passes the given argument rather than this, so the caller decides which card is
                // reported.
                selectCallback(cardData);
            }
        }
    }
}

/*
 * A card detail dialog. Initialize shows the card model, the name with its character, the sentai
 * name, and a GashaInfoViewUi. OnEnable links OnOpen and OnClose to BaseDialogUi's open and close
 * events, so opening shows the info view and closing hides it with a cancel sound.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai {
public class GashaCardStatusDialogUi : BaseDialogUi {
    //カードのステータス
    [SerializeField]
    private GameObject cardStatusObject;
    [SerializeField]
    private Image cardImage;
    [SerializeField]
    private CardModel cardModel;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text sentaiText;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private GashaInfoViewUi infoView;
    [SerializeField]
    private Sprite viewButtonOn;
    [SerializeField]
    private Sprite viewButtonOff;
    [SerializeField]
    private Shader normalShader;
    [SerializeField]
    private Shader grayScaleShader;
    private Button enableButton;

    public event System.Action OnClickCloseEvent;

    private UserCardDto selectCard;

    /// <summary>
    /// The handlers are subscribed only while enabled, and OnDisable removes them so they are not
    /// added twice.
    /// </summary>
    void OnEnable() {
        OnDialogOpenEvent += OnOpen;
        OnDialogCloseEvent += OnClose;
    }
    void OnDisable() {
        OnDialogOpenEvent -= OnOpen;
        OnDialogCloseEvent -= OnClose;
    }


    public void Initialize(UserCardDto cardData) {
        selectCard = cardData;
        var masterCardData = cardData.mCard;

        // With a 3D model, the flat card image is hidden.
        if (cardModel != null) {
            cardModel.SetCard(masterCardData, true);
            cardImage.gameObject.SetActive(false);
        }


        infoView.Initialize(cardData);

        nameText.text = cardData.mCard.name + "(" + cardData.mCharacter.person + ")";
        sentaiText.text = cardData.mSentai.name;
        // Each call adds one more handler that resets the scroll once the open finishes.
        OnDialogOpenComplateEvent += () => {
            infoView.InitScroll();
        };
    }

    /// <summary>
    /// Shows the info view and scrolls it to the top.
    /// </summary>
    public void ChangeInfoView() {
        infoView.gameObject.SetActive(true);
        if (enableButton != null) {
            enableButton.interactable = true;
        }
        infoView.GetComponent<GashaInfoViewUi>().InitScroll();
    }

    /// <summary>
    /// Listeners run before the dialog starts closing.
    /// </summary>
    public void OnClickClose() {
        if(OnClickCloseEvent != null) {
            OnClickCloseEvent();
        }
        CloseDialog();
    }

    private void OnOpen() {
        ChangeInfoView();
    }

    private void OnClose() {
        infoView.gameObject.SetActive(false);
        AtomSoundManager.PlaySe(SeCue.button_cancel);
    }

    public void LoadUpgradeCardBadgeComplate () {}
}
}//namespace Sentai

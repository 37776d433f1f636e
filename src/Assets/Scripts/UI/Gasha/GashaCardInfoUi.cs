/*
 * Shows a picked card's lineup image, name and four stats, and opens or closes itself by playing
 * its uTweenScale forward or in reverse.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;


namespace Sentai {
public class GashaCardInfoUi : CustomMonoBehaviour {
    [SerializeField]
    private Image PickedCard;
    [SerializeField]
    private LineupCardData lineupCardData;
    [SerializeField]
    private Text cardName;
    [SerializeField]
    private Text cardAttack;
    [SerializeField]
    private Text cardDefense;
    [SerializeField]
    private Text cardHP;
    [SerializeField]
    private Text cardSpeed;

    public void Initialize(UserCardDto card) {
        // A null card leaves every field as it was.
        if (card != null) {
            lineupCardData.Initialize(card, null);
            cardName.text  = card.mCard.name;
            cardAttack.text = CardParam.atk(card).ToString();
            cardDefense.text = CardParam.def(card).ToString();
            cardHP.text = CardParam.hp(card).ToString();
            cardSpeed.text = CardParam.spd(card).ToString();
        }
    }

    public void SetActiveDialogObject(bool active) {
        var trans = GetComponent<uTools.uTweenScale>();

        if (active) {
            // When the tween finishes, the listener removes all listeners, including any added by
            // other code.
            trans.onFinished.AddListener(() => {
                trans.onFinished.RemoveAllListeners();
            });

            trans.enabled = true;
            trans.Play(uTools.PlayDirection.Forward);

        } else {
            trans.onFinished.AddListener(() => {
                trans.onFinished.RemoveAllListeners();
            });

            trans.Play(uTools.PlayDirection.Reverse);
        }
    }

    /// <summary>
    /// Sets the duration to 0, starts the reverse play, and then puts the saved duration back on
    /// the tween.
    /// </summary>
    public void FastClose() {
        var tween = GetComponent<uTools.uTweenScale>();
        var duration = tween.duration;
        tween.duration = 0;
        tween.onFinished.AddListener(() => {
            tween.onFinished.RemoveAllListeners();
        });

        tween.Play(PlayDirection.Reverse);
        tween.duration = duration;
    }
}
}//namespace Sentai

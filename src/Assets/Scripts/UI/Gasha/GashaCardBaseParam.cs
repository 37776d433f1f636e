/*
 * Writes a card's level, HP, attack, defence and speed into text fields, taking the stats from
 * CardParam.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai {
public class GashaCardBaseParam : CustomMonoBehaviour {
    //カードレベル
    [SerializeField]
    private Text lvText;
    //カードHP
    [SerializeField]
    private Text hpText;
    //カード攻撃力
    [SerializeField]
    private Text attackText;
    //カード防御力
    [SerializeField]
    private Text defenceText;
    [SerializeField]
    private Text speedText;

    public void Initialize(UserCardDto card) {
        // Level "1" is shown when the card has no user record.
        lvText.text = (card.tUserCard != null) ? card.tUserCard.level.ToString() : "1";
        hpText.text = CardParam.hp(card).ToString();
        attackText.text = CardParam.atk(card).ToString();
        defenceText.text = CardParam.def(card).ToString();
        speedText.text = CardParam.spd(card).ToString();
    }
}
}//namespace Sentai

/*
 * Builds the scrolling detail list for a card. It adds a base stats block, one charge-time block
 * for each of the four bsid skills found in master data, and one emblem block for each of the two
 * ssid skills found. It also shows the obtain marker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai {

public class GashaInfoViewUi : CustomMonoBehaviour {

    //カード詳細の親オブジェクト
    [SerializeField]
    private GameObject cardInfoArea;
    //カード詳細プレハブ
    [SerializeField]
    private GameObject cardChainInfoPrefab;
    //カードの詳細表示のスクロールビュー
    [SerializeField]
    private ScrollRect cardInfoScrollRect;
    //エネルギー属性
    [SerializeField]
    private Text powerSourceText;
    //エネルギー属性
    [SerializeField]
    private Text powerSourceValueText;
    //カードのクラス
    [SerializeField]
    private Text classText;
    //装備スキル名
    [SerializeField]
    private Text equipNameText;
    //装備スキル説明文
    [SerializeField]
    private Text equipDescriptionText;
    //カード取得状態表示
    [SerializeField]
    private GameObject ObtainObject;
    [SerializeField]
    private GameObject baseParamPrefab;
    [SerializeField]
    private GameObject chargeTimePrefab;
    [SerializeField]
    private GameObject emblemPrefab;

    /// <summary>
    /// Never assigned or read in this class.
    /// </summary>
    LineupCardData selectCard;
    MSkill[] skill;
    MSkill[] ssSkill;

    /// <summary>
    /// Clones created by Initialize, kept so a later call can destroy them.
    /// </summary>
    List<GameObject> addChainInfo = new List<GameObject>();
    List<GameObject> addSkillInfo = new List<GameObject>();
    List<GameObject> addCardParam = new List<GameObject>();

    public void Initialize(UserCardDto card) {

        // i holds the count and l is the index. Every earlier stats block is destroyed before the
        // list is cleared.
        for (int i = addCardParam.Count, l = 0; l < i; l++) {
            Destroy(addCardParam[l]);
        }
        addCardParam.Clear();

        InitScroll();

        var masterData = card.mCard;

        // Reparented under cardInfoArea, with scale reset to one after parenting.
        var paramClone = (GameObject)Object.Instantiate(baseParamPrefab);
        paramClone.transform.SetParent(cardInfoArea.transform);
        paramClone.transform.localScale = Vector3.one;
        paramClone.SetActive(true);

        var baseParam = paramClone.GetComponent<GashaCardBaseParam>();
        baseParam.Initialize(card);
        addCardParam.Add(paramClone);

        //全身必殺技スキル
        skill = new MSkill[] {
                MasterDataSkill.GetSKillData(card.mCard.bsid1),
                MasterDataSkill.GetSKillData(card.mCard.bsid2),
                MasterDataSkill.GetSKillData(card.mCard.bsid3),
                MasterDataSkill.GetSKillData(card.mCard.bsid4),
            };
        //秘剣スキル
        ssSkill = new MSkill[] {
                MasterDataSkill.GetSKillData(card.mCard.ssid1),
                MasterDataSkill.GetSKillData(card.mCard.ssid2)
            };

        // Destroys the skill blocks made by an earlier call.
        for (int i = 0; i < addSkillInfo.Count; i++) {
            Destroy(addSkillInfo[i]);
        }

        //通常必殺技スキル
        for (int i = 0; i < skill.Length; i++) {
            // Skills missing from master data are skipped, but the original slot index i is
            // passed. If bsid2 is missing, slots 0, 2 and 3 are built.
            if (skill[i] != null) {

                var skillClone = (GameObject)Object.Instantiate(chargeTimePrefab);
                skillClone.transform.SetParent(cardInfoArea.transform);
                skillClone.transform.localScale = Vector3.one;
                skillClone.SetActive(true);

                var skillParam = skillClone.GetComponent<GashaSkillVewDataUi>();
                skillParam.Initialize(card, skill[i], i);
                addSkillInfo.Add(skillClone);

            }
        }

        //秘剣
        for (int i = 0; i < ssSkill.Length; i++) {
            if (ssSkill[i] != null) {
                var skillClone = (GameObject)Object.Instantiate(emblemPrefab);
                skillClone.transform.SetParent(cardInfoArea.transform);
                skillClone.transform.localScale = Vector3.one;
                // Emblem blocks get their local z set to 0 after reparenting. Charge-time blocks
                // do not.
                Vector3 ssPos = skillClone.transform.localPosition;
                ssPos.z = 0;
                skillClone.transform.localPosition = ssPos;

                skillClone.SetActive(true);

                var skillParam = skillClone.GetComponent<SkillViewDataUi>();
                skillParam.Initialize(card, ssSkill[i], i);
                addSkillInfo.Add(skillClone);
            }
        }
        // The marker shows when the user card uid is 0 or less.
        ObtainObject.SetActive(0 >= card.tUserCard.uid);
    }

    /// <summary>
    /// A vertical value of 1 is the top of the scroll view.
    /// </summary>
    public void InitScroll() {
        cardInfoScrollRect.verticalNormalizedPosition = 1.0f;
    }

}
}//namespace Sentai

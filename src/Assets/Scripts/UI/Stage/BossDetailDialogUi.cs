/*
 * Fills a boss detail dialog from a JSON string. BossData is the deserialized shape; Initialize
 * looks up the boss card by its cid, gathers the card's six skills, and shows the name, the level
 * and the first special skill. stageBonus is the shape of one stage reward entry, which
 * StageRemunerationDialogUi deserializes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Sentai;


[Serializable]
public class BossData
{
    public int level;
    public string name;
    public int eqIid;
	/// <summary>
	/// Card ID used to look up the boss's card data.
	/// </summary>
	public long cid;
}

public class BossDetailDialogUi : BaseDialogUi
{
    [SerializeField]
    Image bossImage;
    [SerializeField]
    Text bossNameText;
    [SerializeField]
    Text bossLvText;
    [SerializeField]
    Text SuperSkillName;
    [SerializeField]
    Text SuperSkillText;
    [SerializeField]
    Text SuperSkillTurn;
    [SerializeField]
    Text SpecificAbilityName;
    [SerializeField]
    Text SpecificAbilityText;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    ScrollRect scrollRect;

    public Image BossImage
    {
        get
        {
            return this.bossImage;
        }
    }

    //サーバーからのデータで画面をセット
    public void Initialize(string stageData)
    {
        //jsonファイルからボス情報を取得
		BossData bossData = JsonUtility.DeserializeJson<BossData>(stageData);

		//カードデータ
		MCard card = MasterDataCard.GetCardData(bossData.cid);
		UserCardDto userData = MasterDataCard.GetUserCardData(card.strCid);
		MCharacter chara = userData.mCharacter;

		//所持スキルデータ
		MSkill[] skillDatas = {
			MasterDataSkill.GetSKillData(card.bsid1),
			MasterDataSkill.GetSKillData(card.bsid2),
			MasterDataSkill.GetSKillData(card.bsid3),
			MasterDataSkill.GetSKillData(card.bsid4),
			MasterDataSkill.GetSKillData(card.ssid1),
			MasterDataSkill.GetSKillData(card.ssid2)
		};

		// The name comes from the JSON, whereas StageDetailDialogUi shows the card's name.
		bossNameText.text = bossData.name;
        bossLvText.text = bossData.level.ToString();

		// スキル情報
		SuperSkillName.text = skillDatas[4] != null ? skillDatas[4].name : string.Empty;
		// Index 4 is ssid1, the first special skill, and it is the only entry displayed; a missing
		// skill shows an empty name and description.
		SuperSkillText.text = skillDatas[4] != null ? skillDatas[4].description : string.Empty;
    }

	/// <summary>
	/// Raised by OnClickBack, which doesn't close the dialog itself; the subscriber decides what
	/// happens next.
	/// </summary>
	public Action OnClickBackEvent;
	public void OnClickBack()
	{

		if (OnClickBackEvent != null)
		{
			OnClickBackEvent();
		}
	}

}

/// <summary>
/// One reward entry. type is one of the strings StageRemunerationDialogUi switches on (ITEM, GEM,
/// CARD, LGD), and id is read as an item, card or Legendia ID depending on that type.
/// </summary>
public class stageBonus
{
    public long id;
    public int quantity;
    public string type;
}
